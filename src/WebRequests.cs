using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Requests to the game's server, a POST of form fields to the server address plus the action's
/// name. Each runs as a coroutine of the calling behaviour, and its callback gets the answer's JSON
/// text in a later frame. Answers are {"type":"success", ...} or {"type":"error","error":"@key"}.
/// </summary>
public static class WebRequests
{
    /// <summary>
    /// What a request answers when the server cannot be reached.
    /// </summary>
    private const string OfflineAnswer = "{\"type\":\"error\",\"error\":\"@error_offline\"}";

    private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
    private static string serverUrl;

    /// <summary>
    /// The setting Resources/server.txt, read once; setting it points the game at another server.
    /// </summary>
    public static string ServerUrl
    {
        get
        {
            if (serverUrl == null)
            {
                serverUrl = Resources.Load<TextAsset>("server").text.Trim();
            }
            return serverUrl;
        }
        set { serverUrl = value; }
    }

    public static void LevelData(MonoBehaviour owner, int levelId, string username, Action<string> callback)
    {
        Send(owner, "level", new Dictionary<string, string> { { "id", levelId.ToString() }, { "username", username } }, callback);
    }

    public static void Levels(MonoBehaviour owner, string username, Action<string> callback)
    {
        Send(owner, "levels", new Dictionary<string, string> { { "username", username } }, callback);
    }

    public static void Login(MonoBehaviour owner, string email, string password, Action<string> callback)
    {
        Send(owner, "login", new Dictionary<string, string> { { "email", email }, { "password", password } }, callback);
    }

    /// <summary>
    /// Returns false with the answer's error key, or "@error_server" when the text is not a JSON
    /// object.
    /// </summary>
    public static bool ParseResult(string json, out Dictionary<string, object> result, out string error)
    {
        result = null;
        error = null;
        try
        {
            result = Json.Deserialize(json) as Dictionary<string, object>;
        }
        catch
        {
        }

        if (result == null)
        {
            error = "@error_server";
            return false;
        }

        if (result.ContainsKey("error"))
        {
            error = result["error"] as string ?? "@error_server";
            return false;
        }

        return true;
    }

    public static void Register(MonoBehaviour owner, string username, string email, string password, Action<string> callback)
    {
        Send(owner, "register", new Dictionary<string, string> { { "username", username }, { "email", email }, { "password", password } }, callback);
    }

    /// <summary>
    /// Asks the server to recover the account of this email.
    /// </summary>
    public static void Request(MonoBehaviour owner, string email, Action<string> callback)
    {
        Send(owner, "recover", new Dictionary<string, string> { { "email", email } }, callback);
    }

    /// <summary>
    /// The player's vote on a level: 1 up, -1 down, 0 none. The answer's rating is the level's new
    /// total.
    /// </summary>
    public static void Vote(MonoBehaviour owner, int levelId, string username, string token, int rating, Action<string> callback)
    {
        Send(owner, "vote", new Dictionary<string, string> { { "username", username }, { "token", token }, { "id", levelId.ToString() }, { "rating", rating.ToString() } }, callback);
    }

    private static async Task<string> Post(string url, Dictionary<string, string> fields)
    {
        try
        {
            using (HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(fields)))
            {
                return await response.Content.ReadAsStringAsync();
            }
        }
        catch (Exception)
        {
            return OfflineAnswer;
        }
    }

    private static void Send(MonoBehaviour owner, string action, Dictionary<string, string> fields, Action<string> callback)
    {
        owner.StartCoroutine(SendRoutine(ServerUrl.TrimEnd('/') + "/" + action, fields, callback));
    }

    /// <summary>
    /// With no network nothing is sent and the offline answer comes back. Either way the callback
    /// runs in a later frame than the request.
    /// </summary>
    private static IEnumerator SendRoutine(string url, Dictionary<string, string> fields, Action<string> callback)
    {
        Task<string> task = Application.internetReachability == NetworkReachability.NotReachable
            ? Task.FromResult(OfflineAnswer)
            : Post(url, fields);
        do
        {
            yield return null;
        }
        while (!task.IsCompleted);

        callback(task.Result);
    }
}
