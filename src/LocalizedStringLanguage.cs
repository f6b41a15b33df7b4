/// <summary>
/// Ten language values, English first, numbered from zero in order.
/// </summary>
public enum LocalizedStringLanguage
{
    English,
    Portuguese,
    Italian,
    Spanish,
    Turkish,
    Greek,
    Galician,
    French,
    Catalan,
    German,
}
