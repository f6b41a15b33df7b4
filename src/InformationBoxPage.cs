using System;

/// <summary>
/// One page of an information box; body is a text or a string table key.
/// </summary>
[Serializable]
public class InformationBoxPage
{
    public string body;
}
