/// <summary>
/// Sandbox sets city money from its budget; Editor starts no level behaviours.
/// </summary>
public enum GameSetupType
{
    City,
    Level,
    Sandbox,
    Save,
    Editor,
}
