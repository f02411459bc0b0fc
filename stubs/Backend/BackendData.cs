// Stand-in for the game backend's database: the data file (stubs/data.json) of topics, questions,
// players, the URL, version, popup and notice files, read with System.Text.Json. Nicknames and
// scores are changed in memory only; Load gives a fresh copy from the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Backend
{
    public class Question
    {
        public string type { get; set; }
        public string id { get; set; }
        public string image { get; set; }
        public string question { get; set; }
        public string answer { get; set; }
        public string choice1 { get; set; }
        public string choice2 { get; set; }
        public string choice3 { get; set; }
        public string choice4 { get; set; }
        public string choice5 { get; set; }
    }

    public class Topic
    {
        public string id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string description2 { get; set; }
        public string image { get; set; }
        public string image_big { get; set; }
        public string sort { get; set; }
        public string flag { get; set; }
        public string url_server { get; set; }
        public string server_port { get; set; }
        public List<Question> questions { get; set; } = new List<Question>();
    }

    public class User
    {
        public string id { get; set; }
        public string first_name { get; set; }
        public string name { get; set; }
        public List<string> friends { get; set; } = new List<string>();
        public List<string> nicknames { get; set; } = new List<string>();
        public string nickname { get; set; } = "";
        /// <summary>Score per topic id.</summary>
        public Dictionary<string, long> scores { get; set; } = new Dictionary<string, long>();
    }

    public static class BackendData
    {
        private class DataFile
        {
            public long reset_seconds { get; set; }
            public JsonElement version { get; set; }
            public JsonElement urls { get; set; }
            public JsonElement popup { get; set; }
            public JsonElement notice { get; set; }
            public List<Topic> topics { get; set; } = new List<Topic>();
            public List<User> users { get; set; } = new List<User>();
        }

        private static DataFile data;

        /// <summary>BACKEND_DATA, else data.json beside this assembly.</summary>
        public static string DefaultFile
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("BACKEND_DATA");
                if (!string.IsNullOrEmpty(env)) return env;
                return Path.Combine(Path.GetDirectoryName(typeof(BackendData).Assembly.Location), "data.json");
            }
        }

        public static void Load(string file)
        {
            data = JsonSerializer.Deserialize<DataFile>(File.ReadAllText(file ?? DefaultFile));
        }

        private static DataFile Data
        {
            get
            {
                if (data == null) Load(null);
                return data;
            }
        }

        public static List<User> Users { get { return Data.users; } }
        public static List<Topic> Topics { get { return Data.topics; } }
        public static long ResetSeconds { get { return Data.reset_seconds; } }
        /// <summary>The "data" lists of the version, URL, popup and notice files.</summary>
        public static JsonElement Version { get { return Data.version; } }
        public static JsonElement Urls { get { return Data.urls; } }
        public static JsonElement Popup { get { return Data.popup; } }
        public static JsonElement Notice { get { return Data.notice; } }

        public static User FindUser(string id)
        {
            return Users.FirstOrDefault(u => u.id == id);
        }

        /// <summary>A player who is not in the file yet is added, as the server inserts a new row.</summary>
        public static User GetOrAddUser(string id)
        {
            User user = FindUser(id);
            if (user == null)
            {
                user = new User { id = id, first_name = id, name = id };
                Users.Add(user);
            }
            return user;
        }

        public static long Score(User user, string topic)
        {
            long score;
            return user != null && user.scores.TryGetValue(topic, out score) ? score : 0;
        }

        public static long Total(User user)
        {
            return user == null ? 0 : user.scores.Values.Sum();
        }

        /// <summary>Players with a score in the topic, best first (file order on ties).</summary>
        public static List<User> TopicOrder(string topic)
        {
            return Users.Where(u => Score(u, topic) > 0).OrderByDescending(u => Score(u, topic)).ToList();
        }

        /// <summary>1 for the best score in the topic; 0 for no score.</summary>
        public static int TopicRank(User user, string topic)
        {
            return TopicOrder(topic).IndexOf(user) + 1;
        }

        /// <summary>Players with any score, best total first (file order on ties).</summary>
        public static List<User> TotalOrder()
        {
            return Users.Where(u => Total(u) > 0).OrderByDescending(Total).ToList();
        }

        public static int TotalRank(User user)
        {
            return TotalOrder().IndexOf(user) + 1;
        }

        /// <summary>
        /// One page (two friends) of a player's friend list as the Graph API answers me/friends:
        /// data = [{id}], and paging.next = the URL of the next page when there is one.
        /// </summary>
        public static Dictionary<string, object> FriendsPage(string userId, int offset)
        {
            const int pageSize = 2;
            User user = FindUser(userId);
            List<string> ids = user != null ? user.friends : new List<string>();
            var page = new List<object>();
            foreach (string id in ids.Skip(offset).Take(pageSize))
                page.Add(new Dictionary<string, object> { { "id", id } });
            var result = new Dictionary<string, object> { { "data", page } };
            if (offset + pageSize < ids.Count)
            {
                result["paging"] = new Dictionary<string, object>
                {
                    { "next", BackendServer.GraphBaseUrl + userId + "/friends?limit=" + pageSize + "&offset=" + (offset + pageSize) }
                };
            }
            return result;
        }
    }
}
