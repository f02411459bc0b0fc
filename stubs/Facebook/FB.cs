// Stand-in for the Facebook SDK for Unity (Facebook.Unity): sign-in, the Graph API queries the game
// makes, feed share and app invite. Users come from the backend's data file (BackendData.Users);
// a login signs in the user whose id the environment variable FB_USER names, and reports the
// login cancelled when it is unset or unknown. Every callback is called at once.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Web;
using Backend;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// Only GET exists here, and API ignores this argument; the SDK's HttpMethod also has POST and
    /// DELETE.
    /// </summary>
    public enum HttpMethod
    {
        GET,
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        bool Cancelled { get; }
    }

    /// <summary>
    /// No AccessToken property here, unlike the SDK's ILoginResult.
    /// </summary>
    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    public interface IAppInviteResult : IResult { }

    internal class Result : ILoginResult, IGraphResult, IShareResult, IAppInviteResult
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public Texture2D Texture { get; set; }
        public string PostId { get; set; }

        public static Result Of(Dictionary<string, object> answer)
        {
            string raw = JsonSerializer.Serialize(answer, options);
            return new Result { RawResult = raw, ResultDictionary = Json.Deserialize(raw) as Dictionary<string, object> };
        }

        public static Result Failed(string message)
        {
            return new Result { Error = message, RawResult = JsonSerializer.Serialize(new { error = new { message } }, options) };
        }

        public override string ToString()
        {
            return RawResult;
        }
    }

    public static class FB
    {
        private static string userId;
        private static int postCount;

        static FB()
        {
            EngineHost.ResetEvent += () => userId = null;
        }

        public static bool IsLoggedIn { get { return userId != null; } }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            // onInitComplete runs at once and onHideUnity is never called, where the SDK
            // initialises asynchronously.
            if (onInitComplete != null) onInitComplete();
        }

        /// <summary>Signs in the user FB_USER names; otherwise the result says Cancelled.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // The permissions are ignored, and no login dialog is shown as it would be in the SDK.
            User user = BackendData.FindUser(Environment.GetEnvironmentVariable("FB_USER") ?? "");
            if (user != null) userId = user.id;
            if (callback != null) callback(new Result { Cancelled = user == null });
        }

        public static void LogOut()
        {
            userId = null;
        }

        /// <summary>
        /// Answers "me" or "&lt;id&gt;" with ?fields=id,first_name,name,picture[.height(n)],
        /// "&lt;id&gt;/picture…" (Texture downloaded from the backend) and "me/friends" (first page).
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result result = Graph(query);
            if (callback != null) callback(result);
        }

        private static Result Graph(string query)
        {
            string path = query.TrimStart('/');
            string queryString = "";
            int mark = path.IndexOf('?');
            if (mark >= 0)
            {
                queryString = path.Substring(mark + 1);
                path = path.Substring(0, mark);
            }
            string[] segments = path.Split('/');
            string id = segments[0] == "me" ? userId : segments[0];
            if (id == null) return Result.Failed("Not signed in.");
            User user = BackendData.FindUser(id);
            if (user == null) return Result.Failed("No user " + id + ".");

            if (segments.Length == 2 && segments[1] == "picture")
            {
                string url = BackendServer.GraphBaseUrl + id + "/picture" + (queryString != "" ? "?" + queryString : "");
                using (WWW www = new WWW(url))
                {
                    if (www.error != null) return Result.Failed(www.error);
                    return new Result { Texture = www.texture, RawResult = "" };
                }
            }
            if (segments.Length == 2 && segments[1] == "friends")
            {
                return Result.Of(BackendData.FriendsPage(id, 0));
            }
            string fields = HttpUtility.ParseQueryString(queryString)["fields"];
            var answer = new Dictionary<string, object>();
            foreach (string field in fields.Split(','))
            {
                if (field == "id") answer["id"] = user.id;
                else if (field == "first_name") answer["first_name"] = user.first_name;
                else if (field == "name") answer["name"] = user.name;
                else if (field.StartsWith("picture"))
                {
                    Match height = Regex.Match(field, @"height\((\d+)\)");
                    string size = height.Success ? height.Groups[1].Value : "50";
                    answer["picture"] = new Dictionary<string, object>
                    {
                        { "data", new Dictionary<string, object>
                            {
                                { "url", BackendServer.GraphBaseUrl + user.id + "/picture?height=" + size + "&width=" + size }
                            } }
                    };
                }
            }
            return Result.Of(answer);
        }

        /// <summary>Posts nothing: logs the share in one line and answers with a post id.</summary>
        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
                                     Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            Debug.Log("FeedShare: toId=" + toId + " link=" + link + " linkName=" + linkName + " linkCaption=" + linkCaption
                      + " linkDescription=" + linkDescription + " picture=" + picture + " mediaSource=" + mediaSource);
            // The post id is made up from the signed-in id and a counter, not one the Graph API
            // assigned.
            if (callback != null) callback(new Result { PostId = userId + "_" + (++postCount) });
        }

        public static class Mobile
        {
            /// <summary>Sends nothing: logs the invite and answers that it completed.</summary>
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                Debug.Log("AppInvite: appLinkUrl=" + appLinkUrl + " previewImageUrl=" + previewImageUrl);
                if (callback != null) callback(new Result());
            }
        }
    }
}
