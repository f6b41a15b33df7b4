using UnityEngine;

/// <summary>
/// Keeps the signed-in player's username and token in PlayerPrefs, so a sign-in lasts across
/// sessions until OfflineLogout.
/// </summary>
public static class UserAuthentication
{
    private const string TokenKey = "Token";
    private const string UsernameKey = "Username";

    /// <summary>
    /// What the server gave at sign-in; it goes with each vote. Empty when nobody is signed in.
    /// </summary>
    public static string Token
    {
        get { return PlayerPrefs.GetString(TokenKey); }
    }

    /// <summary>
    /// Empty when nobody is signed in.
    /// </summary>
    public static string Username
    {
        get { return PlayerPrefs.GetString(UsernameKey); }
    }

    /// <summary>
    /// The community levels kept from before hold the former player's votes, so they are asked
    /// again.
    /// </summary>
    public static void Login(string username, string token)
    {
        PlayerPrefs.SetString(UsernameKey, username);
        PlayerPrefs.SetString(TokenKey, token);
        EditorLevelListWidget.ClearCache();
    }

    public static void OfflineLogout()
    {
        PlayerPrefs.DeleteKey(UsernameKey);
        PlayerPrefs.DeleteKey(TokenKey);
    }
}
