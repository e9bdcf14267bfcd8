// Stand-in for the Facebook SDK for Unity (Facebook.Unity, 7.x API; a sign-in and analytics
// service, not available here). Init calls back at once; login, app requests, share and the Graph
// API answer their callback with a result whose Error says that no Facebook service is here;
// the logging calls print what they are sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
    }

    public interface IResult
    {
        string Error { get; }

        bool Cancelled { get; }

        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public sealed class FB
    {
        // The answer of every call that would need the Facebook service.
        internal const string NoService = "No Facebook service is available here (stand-in SDK)";

        public static bool IsInitialized { get; private set; }

        // No login can succeed without the service.
        public static bool IsLoggedIn
        {
            get { return false; }
        }

        /// <summary>
        /// onHideUnity and authResponse are ignored, so onHideUnity is never called here, while the
        /// real SDK calls it whenever its own UI covers or uncovers the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            Console.WriteLine("[Facebook] Init");
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void LogOut()
        {
            Console.WriteLine("[Facebook] LogOut");
        }

        public static void ActivateApp()
        {
            Console.WriteLine("[Facebook] ActivateApp");
        }

        /// <summary>
        /// The callback runs synchronously, before this call returns, while the real SDK answers
        /// only once its dialog or request has completed; AppRequest, API and ShareLink do the same
        /// here.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Console.WriteLine("[Facebook] LogInWithReadPermissions " + Join(permissions));
            if (callback != null)
                callback(new Result());
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Console.WriteLine("[Facebook] AppRequest " + message + " to " + Join(to));
            if (callback != null)
                callback(new Result());
        }

        /// <summary>
        /// formData is ignored, and nothing is sent.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Console.WriteLine("[Facebook] API " + method + " " + query);
            if (callback != null)
                callback(new Result());
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Console.WriteLine("[Facebook] ShareLink " + contentURL + " " + contentTitle);
            if (callback != null)
                callback(new Result());
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Console.WriteLine("[Facebook] LogAppEvent " + logEvent + " " + valueToSum + " " + Join(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Console.WriteLine("[Facebook] LogPurchase " + logPurchase + " " + currency + " " + Join(parameters));
        }

        private static string Join<T>(IEnumerable<T> items)
        {
            return items == null ? string.Empty : string.Join(",", items.Select(i => i == null ? "null" : i.ToString()));
        }

        // One result type serves every callback: not cancelled, no raw result, Error set.
        private sealed class Result : ILoginResult, IAppRequestResult, IGraphResult, IShareResult
        {
            public string Error
            {
                get { return NoService; }
            }

            public bool Cancelled
            {
                get { return false; }
            }

            public string RawResult
            {
                get { return string.Empty; }
            }
        }
    }
}
