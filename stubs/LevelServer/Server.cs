// Stand-in for the game's web server: answers WebRequests' sign-in and community-level requests
// over HTTP on a loopback address. Users and votes live in memory; levels are the .sav files of a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace LevelServerStub
{
    public sealed class Server : IDisposable
    {
        private sealed class User
        {
            public string Username;
            public string Email;
            public string Password;
            public string Token;
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly string levelsDir;
        private readonly object gate = new object();
        private readonly Dictionary<string, User> usersByEmail = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, int> levelIds = new Dictionary<string, int>();
        private readonly Dictionary<int, Dictionary<string, int>> votes = new Dictionary<int, Dictionary<string, int>>();

        public Server(string url, string levelsDir)
        {
            if (!IsLoopback(url))
            {
                throw new ArgumentException("Only loopback addresses are served: " + url);
            }
            this.levelsDir = levelsDir;
            listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
        }

        public static bool IsLoopback(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.Scheme != "http")
            {
                return false;
            }
            IPAddress address;
            return uri.Host == "localhost" || (IPAddress.TryParse(uri.Host.Trim('[', ']'), out address) && IPAddress.IsLoopback(address));
        }

        public void Start()
        {
            listener.Start();
            Task.Run(Listen);
        }

        public void Dispose()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
            listener.Close();
        }

        private async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    // The client is gone or the listener closed.
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            var fields = ParseForm(body);
            string action = context.Request.Url.AbsolutePath.Trim('/');
            JsonObject answer;
            lock (gate)
            {
                answer = Handle(action, fields);
            }
            bool failed = (string)answer["type"] == "error";
            context.Response.StatusCode = failed ? 400 : 200;
            context.Response.ContentType = "application/json; charset=utf-8";
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private JsonObject Handle(string action, Dictionary<string, string> fields)
        {
            switch (action)
            {
                case "register": return Register(Field(fields, "username"), Field(fields, "email"), Field(fields, "password"));
                case "login": return Login(Field(fields, "email"), Field(fields, "password"));
                case "recover": return Recover(Field(fields, "email"));
                case "levels": return Levels(Field(fields, "username"));
                case "level": return Level(Field(fields, "id"));
                case "vote": return Vote(Field(fields, "username"), Field(fields, "token"), Field(fields, "id"), Field(fields, "rating"));
                default: return Error("@error_server");
            }
        }

        private JsonObject Register(string username, string email, string password)
        {
            if (username == "" || email == "" || password == "") return Error("@error_missing_fields");
            if (!email.Contains('@')) return Error("@error_invalid_email");
            if (usersByEmail.ContainsKey(email)) return Error("@error_email_taken");
            if (usersByEmail.Values.Any(u => string.Equals(u.Username, username, StringComparison.OrdinalIgnoreCase))) return Error("@error_username_taken");
            var user = new User { Username = username, Email = email, Password = password };
            usersByEmail[email] = user;
            return SignIn(user);
        }

        private JsonObject Login(string email, string password)
        {
            if (email == "" || password == "") return Error("@error_missing_fields");
            User user;
            if (!usersByEmail.TryGetValue(email, out user) || user.Password != password) return Error("@error_wrong_login");
            return SignIn(user);
        }

        private static JsonObject SignIn(User user)
        {
            user.Token = Guid.NewGuid().ToString("N");
            return new JsonObject { ["type"] = "success", ["username"] = user.Username, ["token"] = user.Token };
        }

        /// <summary>
        /// No mail is sent: a known email only gets the success answer.
        /// </summary>
        private JsonObject Recover(string email)
        {
            if (email == "") return Error("@error_missing_fields");
            if (!usersByEmail.ContainsKey(email)) return Error("@error_unknown_email");
            return new JsonObject { ["type"] = "success" };
        }

        /// <summary>
        /// Every level, private ones included with is_public "0": the game filters the list itself.
        /// </summary>
        private JsonObject Levels(string username)
        {
            var levels = new JsonArray();
            foreach (var pair in ReadLevels())
            {
                var info = Describe(pair.Value);
                levels.Add(new JsonObject
                {
                    ["id"] = pair.Key.ToString(),
                    ["city_name"] = info.Title,
                    ["username"] = info.Author,
                    ["thumbnail"] = info.Thumbnail,
                    ["rating"] = TotalRating(pair.Key).ToString(),
                    ["is_public"] = info.IsPublic ? "1" : "0",
                    ["description"] = info.Description,
                });
            }
            var myVotes = new JsonArray();
            foreach (var pair in votes.OrderBy(p => p.Key))
            {
                int rating;
                if (username != "" && pair.Value.TryGetValue(username, out rating))
                {
                    myVotes.Add(new JsonObject { ["id"] = pair.Key.ToString(), ["rating"] = rating.ToString() });
                }
            }
            return new JsonObject { ["type"] = "success", ["levels"] = levels, ["votes"] = myVotes };
        }

        private JsonObject Level(string id)
        {
            string path;
            int levelId;
            if (!int.TryParse(id, out levelId) || !ReadLevels().TryGetValue(levelId, out path)) return Error("@error_level_not_found");
            var level = new JsonObject { ["id"] = id, ["data"] = File.ReadAllText(path) };
            return new JsonObject { ["type"] = "success", ["level"] = level };
        }

        /// <summary>
        /// A signed-in player's vote on a level, as RatingWidget sends it (1, -1, or 0 to take it
        /// back). A vote is any whole number; a level's rating is the sum of its votes, and the
        /// answer gives the new one.
        /// </summary>
        private JsonObject Vote(string username, string token, string id, string rating)
        {
            User user = usersByEmail.Values.FirstOrDefault(u => u.Username == username);
            if (user == null || token == "" || user.Token != token) return Error("@error_not_signed_in");
            int levelId;
            int value;
            if (!int.TryParse(id, out levelId) || !ReadLevels().ContainsKey(levelId)) return Error("@error_level_not_found");
            if (!int.TryParse(rating, out value)) return Error("@error_missing_fields");
            if (!votes.ContainsKey(levelId))
            {
                votes[levelId] = new Dictionary<string, int>();
            }
            votes[levelId][username] = value;
            return new JsonObject { ["type"] = "success", ["rating"] = TotalRating(levelId).ToString() };
        }

        private int TotalRating(int levelId)
        {
            Dictionary<string, int> levelVotes;
            return votes.TryGetValue(levelId, out levelVotes) ? levelVotes.Values.Sum() : 0;
        }

        /// <summary>
        /// The .sav files of the levels folder by id; a file gets the next id the first time it is
        /// seen, in file-name order.
        /// </summary>
        private SortedDictionary<int, string> ReadLevels()
        {
            var levels = new SortedDictionary<int, string>();
            if (string.IsNullOrEmpty(levelsDir) || !Directory.Exists(levelsDir))
            {
                return levels;
            }
            foreach (string path in Directory.GetFiles(levelsDir, "*.sav").OrderBy(p => p, StringComparer.Ordinal))
            {
                string name = Path.GetFileName(path);
                if (!levelIds.ContainsKey(name))
                {
                    levelIds[name] = levelIds.Count + 1;
                }
                levels[levelIds[name]] = path;
            }
            return levels;
        }

        private static JsonObject Error(string key)
        {
            return new JsonObject { ["type"] = "error", ["error"] = key };
        }

        private static string Field(Dictionary<string, string> fields, string key)
        {
            string value;
            return fields.TryGetValue(key, out value) ? value.Trim() : "";
        }

        private static Dictionary<string, string> ParseForm(string text)
        {
            var fields = new Dictionary<string, string>();
            foreach (string part in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = part.IndexOf('=');
                string key = equals < 0 ? part : part.Substring(0, equals);
                string value = equals < 0 ? "" : part.Substring(equals + 1);
                fields[Unescape(key)] = Unescape(value);
            }
            return fields;
        }

        private static string Unescape(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        private sealed class LevelInfo
        {
            public string Title = "";
            public string Author = "";
            public string Thumbnail = "";
            public string Description = "";
            public bool IsPublic = true;
        }

        /// <summary>
        /// Reads what the list shows from a .sav file as SaveData writes it (Title, Author,
        /// Thumbnail, and Data: the city, base64 of its gzipped JSON or plain JSON). The description,
        /// the public flag and, for a save without a title, the title are the city's Description,
        /// IsPublic and Title; an unreadable file or city gives blanks and a public level.
        /// </summary>
        private static LevelInfo Describe(string path)
        {
            var info = new LevelInfo();
            try
            {
                using (var save = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    info.Title = Text(save.RootElement, "Title");
                    info.Author = Text(save.RootElement, "Author");
                    info.Thumbnail = Text(save.RootElement, "Thumbnail");
                    string city = Inflate(Text(save.RootElement, "Data"));
                    if (city != null)
                    {
                        using (var cityDoc = JsonDocument.Parse(city))
                        {
                            JsonElement isPublic;
                            info.Description = Text(cityDoc.RootElement, "Description");
                            if (info.Title == "")
                            {
                                info.Title = Text(cityDoc.RootElement, "Title");
                            }
                            if (cityDoc.RootElement.TryGetProperty("IsPublic", out isPublic))
                            {
                                info.IsPublic = isPublic.ValueKind == JsonValueKind.True;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            if (info.Title == "")
            {
                info.Title = Path.GetFileNameWithoutExtension(path);
            }
            return info;
        }

        private static string Text(JsonElement element, string key)
        {
            JsonElement value;
            return element.TryGetProperty(key, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : "";
        }

        /// <summary>
        /// The city as the game stores it (SaveData.Compress, ZipHelper): plain JSON, or base64 of
        /// gzipped UTF-8 text.
        /// </summary>
        private static string Inflate(string data)
        {
            if (data == "") return null;
            if (data.StartsWith("{")) return data;
            using (var input = new GZipStream(new MemoryStream(Convert.FromBase64String(data)), CompressionMode.Decompress))
            using (var reader = new StreamReader(input, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
