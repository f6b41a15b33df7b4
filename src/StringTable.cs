/*
 * Loads a CSV string table from Resources on Awake and translates keys that start with '@' into
 * text for each language, and also formats dates and upper-cases text by culture. Awake builds the
 * culture map, restores the saved language, skips the header row and indexes every row by its
 * first column. Localize finds the row for a key and picks the column through GetIndex. It uses
 * fallbackLanguage for empty cells and localizes the result again, so a cell can itself hold
 * another key. The date and ToUpper helpers read the cultures map filled in Awake.
 */
using Badlogic.Csv;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Provides localization functionality.
/// </summary>
public class StringTable : MonoSingleton<StringTable>
{
    private const char doubleQuote = '\"';
    private const char separator = ',';

    public LocalizedStringLanguage currentLanguage;
    public bool debug;
    public LocalizedStringLanguage fallbackLanguage;
    public Sprite[] flags;
    public string[] languageNames;
    public LocalizedString[] localizedStrings;
    public bool useLocalization = true;

    /// <summary>
    /// The greek uppercase mappings without diacritics
    /// </summary>
    private static readonly Dictionary<char, char> greekUpperCaseMappings = new Dictionary<char, char>()
    {
        {'Ά', 'Α'},
        {'Έ', 'Ε'},
        {'Ή', 'Η'},
        {'Ί', 'Ι'},
        {'Ό', 'Ο'},
        {'Ύ', 'Υ'},
        {'Ώ', 'Ω'}
    };

    /// <summary>
    /// Filled in Awake. The date and ToUpper methods index this directly, so a language must be
    /// registered there first.
    /// </summary>
    private readonly Dictionary<LocalizedStringLanguage, CultureInfo> cultures =
        new Dictionary<LocalizedStringLanguage, CultureInfo>();

    /// <summary>
    /// Maps each key, taken from column 0 with its '@', to its row; the map stays empty if the
    /// table did not load.
    /// </summary>
    private readonly Dictionary<string, LocalizedString> localizedStringsDictionary =
        new Dictionary<string, LocalizedString>();

    protected override bool IsPersistent => true;

    public Sprite GetFlag(LocalizedStringLanguage language)
    {
        // Indexes by the enum's integer value, so flags must follow the order of
        // LocalizedStringLanguage.
        return this.flags[(int) language];
    }

    public string GetLanguageName(LocalizedStringLanguage language)
    {
        // Like GetFlag, this depends on languageNames following the enum's order.
        return this.languageNames[(int) language];
    }

    /// <summary>
    /// Localizes the specified text into the current language.
    /// </summary>
    /// <param name="text">The text containing the string to localize.</param>
    /// <returns>The localized text.</returns>
    public string Localize(string text)
    {
        return this.Localize(text, this.currentLanguage);
    }

    /// <summary>
    /// Maps each language to its CSV column. Column 0 holds the key, so text columns start at 1.
    /// Any language not listed here uses column 1, the English column.
    /// </summary>
    private int GetIndex(LocalizedStringLanguage language)
    {
        switch (language)
        {
            case LocalizedStringLanguage.English:
                return 1;

            case LocalizedStringLanguage.Portuguese:
                return 5;

            case LocalizedStringLanguage.Italian:
                return 3;

            case LocalizedStringLanguage.Spanish:
                return 6;

            case LocalizedStringLanguage.Turkish:
                return 4;

            case LocalizedStringLanguage.Greek:
                return 7;

            case LocalizedStringLanguage.Galician:
                return 8;

            case LocalizedStringLanguage.French:
                return 9;

            case LocalizedStringLanguage.Catalan:
                return 2;

            case LocalizedStringLanguage.German:
                return 10;
        }

        return 1;
    }

    /// <summary>
    /// Localizes the specified text into the specified language.
    /// </summary>
    /// <param name="text">The text containing the string to localize.</param>
    /// <param name="language">The language to localize into.</param>
    /// <returns>The localized text.</returns>
    public string Localize(string text, LocalizedStringLanguage language)
    {
        // With localization switched off, every text passes through unchanged, keys included.
        if (!this.useLocalization)
        {
            return text;
        }

        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        // Only translate keys: keys always have to start with an @ symbol.
        if (!text.StartsWith("@"))
        {
            return text;
        }

        LocalizedString textValue;

        // An unknown key comes back as is, or wrapped in a red rich-text tag when debug is on so
        // it stands out in the UI.
        if (!this.localizedStringsDictionary.TryGetValue(text, out textValue))
        {
            if (this.debug)
            {
                return "<color=red>" + text + "</color>";
            }

            return text;
        }

        string localizedText = textValue.Get(this.GetIndex(language));

        // A cell equal to its own key ends here. Without this check, the final recursive call
        // would look the same key up forever.
        if (text == localizedText)
        {
            return text;
        }

        // An empty cell is retried in fallbackLanguage. The language check stops the retries when
        // the fallback cell is empty too: the empty string then reaches the final call, which
        // returns it unchanged.
        if (string.IsNullOrEmpty(localizedText) && language != this.fallbackLanguage)
        {
            if (this.debug)
            {
                return "<color=red>" + this.Localize(text, this.fallbackLanguage) + "</color>";
            }

            return this.Localize(text, this.fallbackLanguage);
        }

        // The translated text is localized again. A cell holding "@other" resolves to that key's
        // text, while a plain cell returns at the '@' check.
        return this.Localize(localizedText, language);
    }

    public string LocalizeLongDate(DateTime date)
    {
        return this.LocalizeLongDate(date, this.currentLanguage);
    }

    public string LocalizeLongDate(DateTime date, LocalizedStringLanguage language)
    {
        // Uses the culture's default DateTime format.
        return date.ToString(this.cultures[language]);
    }

    public string LocalizeShortDate(DateTime date)
    {
        return this.LocalizeShortDate(date, this.currentLanguage);
    }

    public string LocalizeShortDate(DateTime date, LocalizedStringLanguage language)
    {
        // Formats as day without a leading zero, abbreviated month name in the culture's language
        // and four-digit year, then upper-cases through ToUpper so Greek months also lose their
        // accents.
        return this.ToUpper(date.ToString("d MMM yyyy", this.cultures[language]), language);
    }

    public string ToUpper(string text, LocalizedStringLanguage language)
    {
        // Upper-casing follows the culture; for tr-TR, for example, 'i' becomes the dotted 'İ'
        // rather than 'I'.
        string textUpper = text.ToUpper(this.cultures[language]);

        if (language == LocalizedStringLanguage.Greek)
        {
            // Culture upper-casing turns accented small letters such as 'ά' into accented capitals
            // such as 'Ά', which this step then maps to plain 'Α'.
            textUpper = RemoveGreekDiacritics(textUpper);
        }

        return textUpper;
    }

    protected override void Awake()
    {
        base.Awake();

        // English uses the invariant culture, so its dates and casing follow invariant rules
        // rather than those of a region.
        this.cultures[LocalizedStringLanguage.English] = CultureInfo.InvariantCulture;
        this.cultures[LocalizedStringLanguage.Galician] = new CultureInfo("gl-ES");
        this.cultures[LocalizedStringLanguage.Greek] = new CultureInfo("el-GR");
        this.cultures[LocalizedStringLanguage.Italian] = new CultureInfo("it-IT");
        this.cultures[LocalizedStringLanguage.Portuguese] = new CultureInfo("pt-PT");
        this.cultures[LocalizedStringLanguage.Spanish] = new CultureInfo("es-ES");
        this.cultures[LocalizedStringLanguage.Turkish] = new CultureInfo("tr-TR");
        this.cultures[LocalizedStringLanguage.French] = new CultureInfo("fr-FR");
        this.cultures[LocalizedStringLanguage.Catalan] = new CultureInfo("ca-ES");
        this.cultures[LocalizedStringLanguage.German] = new CultureInfo("de-DE");

        // A saved language preference overrides the one set in the inspector.
        if (PlayerPrefs.HasKey("Language"))
        {
            this.currentLanguage = (LocalizedStringLanguage) PlayerPrefs.GetInt("Language");
        }

        TextAsset table = Resources.Load<TextAsset>("stringtable");

        // Without a table the dictionary stays empty, so Localize returns every key unchanged, or
        // in red when debug is on.
        if (table == null || string.IsNullOrEmpty(table.text))
        {
            Debug.Log("String table not found");
            return;
        }

        // Fields are split at commas, with double quotes as the quote character.
        IEnumerable<IList<string>> lines = CsvParser.Parse(table.text, separator, doubleQuote);

        List<LocalizedString> entries = new List<LocalizedString>();

        // skip first line
        int drop = 1;

        foreach (IList<string> row in lines)
        {
            if (drop > 0)
            {
                drop--;
                continue;
            }

            entries.Add(new LocalizedString(row));
        }

        foreach (LocalizedString entry in entries)
        {
            // Rows are keyed by column 0; when a key appears on several rows, the last row wins.
            this.localizedStringsDictionary[entry.Get(0)] = entry;
        }
    }

    /// <summary>
    /// Decomposes to FormD, drops combining marks and recomposes. For example, "é" splits into "e"
    /// plus a combining acute, and only the "e" is kept.
    /// </summary>
    private static string RemoveDiacritics(string text)
    {
        String normalizedString = text.Normalize(NormalizationForm.FormD);
        StringBuilder stringBuilder = new StringBuilder();

        foreach (char c in normalizedString)
        {
            UnicodeCategory unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(c);

            if (unicodeCategory != UnicodeCategory.NonSpacingMark)
            {
                stringBuilder.Append(c);
            }
        }

        return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
    }

    /// <summary>
    /// Works word by word over a split on single spaces. Empty words from repeated spaces are
    /// joined back, so the original spacing is kept.
    /// </summary>
    private static string RemoveGreekDiacritics(string text)
    {
        StringBuilder stringBuilder = new StringBuilder();

        string[] words = text.Split(' ');

        for (int i = 0; i < words.Length; i++)
        {
            // Only a word that is exactly 'Ή' keeps its accent; inside longer words 'Ή' is still
            // mapped to 'Η'.
            if (words[i] == "Ή")
            {
                // This is a special case for "Η" with accent.
                stringBuilder.Append(words[i]);
            }
            else
            {
                foreach (char c in words[i])
                {
                    // Accented capitals in the mapping become plain ones; every other character,
                    // Greek or not, passes through unchanged.
                    stringBuilder.Append(greekUpperCaseMappings.ContainsKey(c) ? greekUpperCaseMappings[c] : c);
                }
            }

            if (i != words.Length - 1)
            {
                stringBuilder.Append(" ");
            }
        }

        return stringBuilder.ToString();
    }
}
