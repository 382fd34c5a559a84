// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest, DownloadHandler,
// DownloadHandlerTexture, DownloadHandlerAssetBundle), WWW and AssetBundle. A UnityWebRequest is sent
// at once (in the frame it is sent) to an http(s) server or a file:// path on this machine and ends
// with its text or its error. A downloaded asset bundle is a JSON file {"assets": ["assets/.../name.ext", ...]}:
// its assets load as blank assets of the asked type (art and sound carry no data here). WWW has no network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal DownloadHandler()
        {
        }

        internal string received = string.Empty;

        /// <summary>What was received, empty when nothing was.</summary>
        public string text
        {
            get { return received; }
        }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>A blank 8x8 texture, as Unity gives for an image that could not be had.</summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            return new Texture2D(8, 8);
        }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        /// <summary>The bundle the request received, or null when it failed or holds no asset list.</summary>
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            if (www.isError || string.IsNullOrEmpty(www.downloadHandler.text))
            {
                return null;
            }
            return AssetBundle.FromList(www.downloadHandler.text, www.url);
        }
    }

    public class UnityWebRequest
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private bool done;
        private string failure;

        private UnityWebRequest(string url, DownloadHandler handler)
        {
            this.url = url;
            downloadHandler = handler;
        }

        public string url { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public bool isDone
        {
            get { return done; }
        }

        public bool isError
        {
            get { return failure != null; }
        }

        public string error
        {
            get { return failure; }
        }

        /// <summary>-1 before the request is sent, 1 once it has ended.</summary>
        public float downloadProgress
        {
            get { return done ? 1f : -1f; }
        }

        public ulong downloadedBytes
        {
            get { return (ulong)downloadHandler.text.Length; }
        }

        /// <summary>Nothing native is held here; the call is accepted.</summary>
        public void Dispose()
        {
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, new DownloadHandler());
        }

        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, new DownloadHandlerTexture());
        }

        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
        {
            return new UnityWebRequest(uri, new DownloadHandlerAssetBundle());
        }

        /// <summary>Fetches the address at once; the operation is already done.</summary>
        public AsyncOperation Send()
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    downloadHandler.received = File.ReadAllText(uri.LocalPath);
                }
                else
                {
                    using (HttpResponseMessage response = client.GetAsync(uri).GetAwaiter().GetResult())
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            downloadHandler.received = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                        }
                        else
                        {
                            failure = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                failure = e is HttpRequestException || e is IOException || e is UnauthorizedAccessException || e is UriFormatException
                    || e is System.Threading.Tasks.TaskCanceledException ? "Cannot connect to destination host" : e.Message;
            }
            done = true;
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }
    }
}

namespace UnityEngine
{
    public class WWW
    {
        /// <summary>The request ends at once with a network error.</summary>
        public WWW(string url, byte[] postData)
        {
            this.url = url;
        }

        public string url { get; }

        public bool isDone
        {
            get { return true; }
        }

        public string error
        {
            get { return "no network"; }
        }

        public string text
        {
            get { return string.Empty; }
        }

        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
    }

    public class AssetBundle : Object
    {
        private readonly HashSet<string> assets = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The bundle file at that path, or null, as Unity gives for a file it cannot load.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            return File.Exists(path) ? FromList(File.ReadAllText(path), path) : null;
        }

        internal static AssetBundle FromList(string json, string source)
        {
            try
            {
                using (System.Text.Json.JsonDocument document = System.Text.Json.JsonDocument.Parse(json))
                {
                    AssetBundle bundle = new AssetBundle();
                    bundle.m_Name = Path.GetFileName(source);
                    foreach (System.Text.Json.JsonElement asset in document.RootElement.GetProperty("assets").EnumerateArray())
                    {
                        bundle.assets.Add(asset.GetString());
                    }
                    return bundle;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>A blank asset of the asked type named after the listed asset (a prefab is a blank GameObject), or null
        /// when it is not in the bundle.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            if (name == null || !assets.Contains(name) || typeof(T).IsAbstract || typeof(Component).IsAssignableFrom(typeof(T))
                || typeof(ScriptableObject).IsAssignableFrom(typeof(T)))
            {
                return null;
            }
            if (typeof(T) == typeof(GameObject))
            {
                return (T)(Object)new GameObject(Path.GetFileNameWithoutExtension(name), true);
            }
            T asset = (T)Lifecycle.CreateInstance(typeof(T));
            asset.m_Name = Path.GetFileNameWithoutExtension(name);
            return asset;
        }
    }
}
