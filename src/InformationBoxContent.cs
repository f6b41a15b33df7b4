using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A message shown in the in-game message box: a header and one or more pages.
/// </summary>
public class InformationBoxContent : ScriptableObject
{
    public string header;
    public List<InformationBoxPage> pages = new List<InformationBoxPage>();

    /// <summary>
    /// Builds a one-page message in memory. HideAndDontSave keeps it out of the hierarchy and stops
    /// it being saved with the scene.
    /// </summary>
    public static InformationBoxContent MakeOnePageMessage(string title, string content)
    {
        InformationBoxContent message = ScriptableObject.CreateInstance<InformationBoxContent>();
        message.header = title;
        InformationBoxPage page = new InformationBoxPage();
        page.body = content;
        message.pages.Add(page);
        message.hideFlags = HideFlags.HideAndDontSave;
        return message;
    }
}
