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
    /// Empty when nobody is signed in.
    /// </summary>
    public static string Username
    {
        get { return PlayerPrefs.GetString(UsernameKey); }
    }

    public static void Login(string username, string token)
    {
        PlayerPrefs.SetString(UsernameKey, username);
        PlayerPrefs.SetString(TokenKey, token);
    }

    public static void OfflineLogout()
    {
        PlayerPrefs.DeleteKey(UsernameKey);
        PlayerPrefs.DeleteKey(TokenKey);
    }
}
