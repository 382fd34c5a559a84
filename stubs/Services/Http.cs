// Stand-in for the game's HTTP client library (Http.Manager, Request, Response, Error): hands the request on to
// System.Net.Http as a form POST to the server address the game's settings hold (PlayerPrefs "URL") joined with the
// request's path; the answer comes back on a later frame, its JSON body parsed by MiniJSON. With no address set the
// request fails at once as a network error.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class Http
{
    public class Error
    {
        private readonly string name;

        public Error(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class Form
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public void AddField(string fieldName, int value)
        {
            AddField(fieldName, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public class Request
    {
        public readonly string Url;

        public readonly Form Form = new Form();

        public Request(string url)
        {
            Url = url;
        }
    }

    public class Response
    {
        /// <summary>The JSON object of the body; empty when there is none.</summary>
        public readonly Dictionary<string, object> Data;

        public readonly string Text;

        public readonly int HttpStatusCode;

        public readonly bool IsNetworkError;

        public readonly string error;

        public readonly Error ServerError;

        /// <summary>An answer of the server: its status code and body.</summary>
        public Response(int httpStatusCode, string text)
        {
            HttpStatusCode = httpStatusCode;
            Text = text ?? string.Empty;
            Data = MiniJSON.Json.Deserialize(Text) as Dictionary<string, object> ?? new Dictionary<string, object>();
            if (httpStatusCode < 200 || httpStatusCode > 299)
            {
                object serverError;
                error = "HTTP " + httpStatusCode;
                ServerError = new Error(Data.TryGetValue("error", out serverError) && serverError is string ? (string)serverError : error);
            }
        }

        /// <summary>No answer: the server could not be reached.</summary>
        public Response(string networkError)
        {
            Text = string.Empty;
            Data = new Dictionary<string, object>();
            IsNetworkError = true;
            error = networkError;
            ServerError = new Error("NetworkError");
        }

        public bool HaveErrors
        {
            get { return ServerError != null; }
        }
    }

    public class Manager : MonoBehaviour
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        private static Manager instance;

        public static Manager Instance()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("Http.Manager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Manager>();
            }
            return instance;
        }

        /// <summary>A request to the path on the server the settings name.</summary>
        public Request CreateRequest(string path)
        {
            string server = PlayerPrefs.GetString("URL", string.Empty);
            if (string.IsNullOrEmpty(server))
            {
                return new Request(null);
            }
            return new Request(server.TrimEnd('/') + "/" + (path ?? string.Empty).TrimStart('/'));
        }

        public static void StartAsyncRequest(Request request, Action<Response> onSuccess, Action<Response> onFail)
        {
            Instance().StartCoroutine(Run(request, onSuccess, onFail));
        }

        private static IEnumerator Run(Request request, Action<Response> onSuccess, Action<Response> onFail)
        {
            Task<Response> task = Send(request);
            while (!task.IsCompleted)
            {
                yield return null;
            }
            Response response = task.Result;
            Action<Response> callback = response.HaveErrors ? onFail : onSuccess;
            if (callback != null)
            {
                callback(response);
            }
        }

        private static async Task<Response> Send(Request request)
        {
            if (request.Url == null)
            {
                return new Response("No server address is set");
            }
            try
            {
                using (FormUrlEncodedContent content = new FormUrlEncodedContent(request.Form.fields))
                using (HttpResponseMessage message = await client.PostAsync(request.Url, content).ConfigureAwait(false))
                {
                    return new Response((int)message.StatusCode, await message.Content.ReadAsStringAsync().ConfigureAwait(false));
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is UriFormatException || e is InvalidOperationException)
            {
                return new Response(e.Message);
            }
        }
    }
}
