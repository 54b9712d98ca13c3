// Stand-in for the Facebook SDK (Facebook.Unity, not available here): sign-in answers for one local test user; Graph "me" queries answer that user's fields.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult
    {
        IDictionary<string, object> ResultDictionary { get; }
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }

        public static Result Of(Dictionary<string, object> values) =>
            new Result { ResultDictionary = values, RawResult = JsonConvert.SerializeObject(values) };
    }

    /// <summary>
    /// The SDK entry point. Answers come at once (there is no dialog): sign-in always succeeds as the test user,
    /// and the Graph API knows "me" (with ?fields=…) and "me/friends" (none).
    /// </summary>
    public static class FB
    {
        public const string TestUserId = "10000000001";
        public const string TestUserName = "Test User";
        static readonly Dictionary<string, object> testUser = new Dictionary<string, object>
        {
            { "id", TestUserId }, { "name", TestUserName }, { "gender", "male" }, { "email", "test.user@example.com" },
        };

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// The real SDK calls onInitComplete later, once it has loaded; here it is called at once.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // Every requested permission is reported as granted; with the real SDK the user may
            // decline some.
            IsLoggedIn = true;
            var answer = Result.Of(new Dictionary<string, object>
            {
                { "user_id", TestUserId }, { "access_token", "local-test-token-" + TestUserId },
                { "granted_permissions", new List<string>(permissions) },
            });
            callback?.Invoke(answer);
        }

        public static void LogOut() { IsLoggedIn = false; }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            string path = query, fields = null;
            int q = query.IndexOf('?');
            if (q >= 0)
            {
                path = query.Substring(0, q);
                foreach (string part in query.Substring(q + 1).Split('&'))
                    if (part.StartsWith("fields=")) fields = part.Substring(7);
            }
            Result answer;
            if (!IsLoggedIn)
                answer = new Result { Error = "An active access token must be used to query information about the current user." };
            else if (path == "me")
            {
                var values = new Dictionary<string, object>();
                // Unknown field names are dropped silently here, while the Graph API answers with
                // an error; email is given without checking the email permission.
                foreach (string f in (fields ?? "id,name").Split(','))
                    if (testUser.TryGetValue(f.Trim(), out object v)) values[f.Trim()] = v;
                answer = Result.Of(values);
            }
            else if (path == "me/friends")
                answer = Result.Of(new Dictionary<string, object> { { "data", new List<object>() } });
            else
                answer = new Result { Error = "Unsupported graph path here: " + path };
            callback?.Invoke(answer);
        }
    }
}
