// Stand-in for the game's HTTP backend (the ranking/nickname/question scripts, the URL, version,
// popup and notice files, the image hosts and the Graph API's picture and friend-page URLs).
// A System.Net.HttpListener on 127.0.0.1 answers on a background thread from BackendData; it sets
// WWW_HOST so the engine's WWW sends the game's fixed addresses here.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace Backend
{
    public static class BackendServer
    {
        private static HttpListener listener;
        private static Thread thread;
        private static string previousHost;
        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>"http://127.0.0.1:port/" while running, else null.</summary>
        public static string BaseUrl { get; private set; }

        /// <summary>Where the Facebook stand-in points picture and friend-page URLs.</summary>
        internal static string GraphBaseUrl { get { return BaseUrl ?? "https://graph.facebook.com/"; } }

        /// <summary>Ids sent with type=user_hack, in order.</summary>
        public static readonly List<string> HackReports = new List<string>();

        /// <summary>Starts on a free port with a fresh copy of the data file; returns the port.</summary>
        public static int Start(string dataFile = null)
        {
            Stop();
            BackendData.Load(dataFile);
            HackReports.Clear();

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            previousHost = Environment.GetEnvironmentVariable("WWW_HOST");
            Environment.SetEnvironmentVariable("WWW_HOST", "127.0.0.1:" + port);

            thread = new Thread(Serve) { IsBackground = true, Name = "Backend" };
            thread.Start(listener);
            return port;
        }

        public static void Stop()
        {
            if (listener == null) return;
            listener.Close();
            thread.Join();
            listener = null;
            thread = null;
            BaseUrl = null;
            Environment.SetEnvironmentVariable("WWW_HOST", previousHost);
        }

        private static void Serve(object state)
        {
            var l = (HttpListener)state;
            while (true)
            {
                HttpListenerContext context;
                try { context = l.GetContext(); }
                catch (Exception) { return; } // closed by Stop
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Backend: " + e.Message);
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            NameValueCollection args = HttpUtility.ParseQueryString(request.Url.Query);
            if (request.HasEntityBody)
            {
                string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                NameValueCollection form = HttpUtility.ParseQueryString(body);
                foreach (string key in form.AllKeys) args.Set(key, form[key]);
            }

            int status = 200;
            string contentType = "application/json; charset=utf-8";
            byte[] reply;
            object json = Reply(request.Url.AbsolutePath, args);
            if (json is byte[])
            {
                reply = (byte[])json;
                contentType = "image/png";
            }
            else if (json == null)
            {
                status = 404;
                contentType = "text/plain";
                reply = Encoding.UTF8.GetBytes("unknown request");
            }
            else
            {
                reply = JsonSerializer.SerializeToUtf8Bytes(json, jsonOptions);
            }
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = reply.Length;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        /// <summary>A byte[] (PNG), an object to send as JSON, or null for 404.</summary>
        private static object Reply(string path, NameValueCollection args)
        {
            string lower = path.ToLowerInvariant();
            string[] segments = path.Trim('/').Split('/');

            // Static files by path.
            if (lower.EndsWith(".png") || lower.EndsWith(".jpg") || lower.EndsWith(".jpeg")
                || (segments.Length == 2 && segments[1] == "picture"))
            {
                return Png(path, args);
            }
            if (segments.Length == 2 && segments[1] == "friends")
            {
                return BackendData.FriendsPage(segments[0], int.Parse(args["offset"] ?? "0"));
            }
            if (lower.EndsWith(".txt"))
            {
                string name = Path.GetFileNameWithoutExtension(lower);
                JsonElement file = name.StartsWith("url") ? BackendData.Urls
                    : name.Contains("version") ? BackendData.Version
                    : name.Contains("popup") ? BackendData.Popup
                    : BackendData.Notice;
                return Data(file);
            }

            string id = args["id_facebook"] ?? "";
            string subject = args["subject"] ?? "";
            User user = BackendData.FindUser(id);

            // PlayerGamePlayBot.LoadQuestion posts room_type and room_id only.
            if (args["type"] == null && args["room_type"] != null)
            {
                return new Dictionary<string, object>
                {
                    { "result", PickQuestions(args["room_type"], args["room_id"]).Select(q => new Dictionary<string, object>
                        {
                            { "question_id", q.id }, { "image", q.image }, { "question", q.question },
                            { "choice_1", q.choice1 }, { "choice_2", q.choice2 }, { "choice_3", q.choice3 },
                            { "choice_4", q.choice4 }, { "choice_5", q.choice5 }, { "answer", q.answer }
                        }).ToList() }
                };
            }

            switch (args["type"])
            {
                case "get_icon":
                    return Data(BackendData.Topics.Select(t => new Dictionary<string, object>
                    {
                        { "id", t.id }, { "name", t.name }, { "description", t.description }, { "description2", t.description2 },
                        { "image", t.image }, { "image_big", t.image_big }, { "sort", t.sort }, { "flag", t.flag },
                        { "url_server", t.url_server }, { "server_port", t.server_port }
                    }));

                case "get_nickname":
                {
                    // Every entry but the last is a nickname the player owns; the last carries the
                    // current one (GetNickName reads it so).
                    var rows = new List<object>();
                    if (user != null) rows.AddRange(user.nicknames.Select(n => new Dictionary<string, object> { { "nickname", n } }));
                    rows.Add(new Dictionary<string, object> { { "current_nickname", user != null ? user.nickname : "" } });
                    return Data(rows);
                }

                case "set_nickname":
                {
                    string nickname = args["nickname"] ?? "";
                    if (id == "" || nickname == "") return Data(new object[0]);
                    user = BackendData.GetOrAddUser(id);
                    if (!user.nicknames.Contains(nickname)) user.nicknames.Add(nickname);
                    user.nickname = nickname;
                    return Data(new[] { new Dictionary<string, object> { { "result", "success" }, { "current_nickname", nickname } } });
                }

                case "get_topsubject":
                {
                    // The three best players of the topic, then the asking player's own score and rank.
                    var rows = new List<object>();
                    rows.AddRange(BackendData.TopicOrder(subject).Take(3).Select(u => new Dictionary<string, object>
                    {
                        { "id_facebook", u.id }, { "nickname", u.nickname }
                    }));
                    rows.Add(ScoreAndRank(user, subject));
                    return Data(rows);
                }

                case "my_score":
                    return Data(new[] { ScoreAndRank(user, subject) });

                case "my_data":
                    // A bare list, as PlayerListGame.GetPlayerScore reads it.
                    return BackendData.Topics.Select(t =>
                    {
                        var row = ScoreAndRank(user, t.id);
                        row["subject"] = t.id;
                        return row;
                    }).ToList();

                case "add_score":
                {
                    if (id == "") return Data(new object[0]);
                    user = BackendData.GetOrAddUser(id);
                    double added;
                    if (!double.TryParse(args["score"], NumberStyles.Float, CultureInfo.InvariantCulture, out added)) added = 0;
                    // Without a known subject nothing is stored, and the rank is the total one.
                    bool known = BackendData.Topics.Any(t => t.id == subject);
                    if (known) user.scores[subject] = BackendData.Score(user, subject) + (long)added;
                    int rank = known ? BackendData.TopicRank(user, subject) : BackendData.TotalRank(user);
                    return Data(new[] { new Dictionary<string, object> { { "rank", S(rank) }, { "nickname", user.nickname } } });
                }

                case "user_hack":
                    HackReports.Add(id);
                    Console.WriteLine("Backend: user_hack " + id);
                    return Data(new object[0]); // the game reads only that the request succeeded

                case "question_data":
                    return Data(PickQuestions(subject, args["room_id"]).Select(q => new Dictionary<string, object>
                    {
                        { "type", q.type }, { "id", q.id }, { "image", q.image }, { "question", q.question }, { "answer", q.answer },
                        { "choice1", q.choice1 }, { "choice2", q.choice2 }, { "choice3", q.choice3 }, { "choice4", q.choice4 }, { "choice5", q.choice5 }
                    }));

                case "world_ranking":
                    return Ranking(BackendData.TotalOrder(), user);

                case "friend_ranking":
                {
                    var ids = new HashSet<string>((args["friends"] ?? "").Split(','));
                    return Ranking(BackendData.Users.Where(u => ids.Contains(u.id)).OrderByDescending(BackendData.Total).ToList(), user);
                }

                case "reset_time":
                    return Data(new[] { new Dictionary<string, object> { { "second", S(BackendData.ResetSeconds) } } });
            }
            return null;
        }

        private static Dictionary<string, object> Data(object rows)
        {
            return new Dictionary<string, object> { { "data", rows } };
        }

        private static string S(long n)
        {
            return n.ToString(CultureInfo.InvariantCulture);
        }

        private static Dictionary<string, object> ScoreAndRank(User user, string subject)
        {
            return new Dictionary<string, object>
            {
                { "score", S(BackendData.Score(user, subject)) }, { "rank", S(BackendData.TopicRank(user, subject)) }
            };
        }

        /// <summary>
        /// Rows in the given (total-score) order: each player's three best topics with score and
        /// topic rank; my_score/my_rank are the asking player's total and world rank.
        /// </summary>
        private static Dictionary<string, object> Ranking(List<User> users, User me)
        {
            var rows = new List<object>();
            foreach (User u in users)
            {
                var row = new Dictionary<string, object> { { "id_facebook", u.id }, { "nickname", u.nickname } };
                var best = u.scores.Where(kv => kv.Value > 0).OrderByDescending(kv => kv.Value).Take(3).ToList();
                for (int i = 0; i < 3; i++)
                {
                    string n = (i + 1).ToString();
                    row["subject" + n] = i < best.Count ? best[i].Key : "";
                    row["score" + n] = i < best.Count ? S(best[i].Value) : "0";
                    row["rank" + n] = i < best.Count ? S(BackendData.TopicRank(u, best[i].Key)) : "0";
                }
                rows.Add(row);
            }
            int myRank = me != null && BackendData.Total(me) > 0 ? BackendData.TotalOrder().IndexOf(me) + 1 : 0;
            return new Dictionary<string, object>
            {
                { "data", rows }, { "my_score", S(BackendData.Total(me)) }, { "my_rank", S(myRank) }
            };
        }

        /// <summary>Ten questions of the topic, the same ten in the same order for the same room id.</summary>
        private static List<Question> PickQuestions(string subject, string roomId)
        {
            Topic topic = BackendData.Topics.FirstOrDefault(t => t.id == subject);
            if (topic == null) return new List<Question>();
            var random = new Random((int)Fnv(roomId ?? ""));
            return topic.questions.OrderBy(q => random.Next()).Take(10).ToList();
        }

        /// <summary>FNV-1a of the text: the same in every run, where string.GetHashCode is not.</summary>
        private static uint Fnv(string text)
        {
            uint hash = 2166136261;
            foreach (char c in text) hash = (hash ^ c) * 16777619;
            return hash;
        }

        /// <summary>
        /// A small blank PNG (the engine stand-in's): width/height from the query when given (at most
        /// 256), else 2 to 9 pixels by the path, so different images differ in size.
        /// </summary>
        private static byte[] Png(string path, NameValueCollection args)
        {
            uint hash = Fnv(path);
            int w, h;
            if (!int.TryParse(args["width"] ?? args["height"], out w)) w = 2 + (int)(hash % 8);
            if (!int.TryParse(args["height"] ?? args["width"], out h)) h = w;
            return new UnityEngine.Texture2D(Math.Clamp(w, 1, 256), Math.Clamp(h, 1, 256)).EncodeToPNG();
        }
    }
}
