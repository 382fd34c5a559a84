// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest, DownloadHandler,
// DownloadHandlerTexture, DownloadHandlerAssetBundle), WWW and AssetBundle. This machine has no
// network: every request completes at once with the error "no network", and no bundle can be had.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal DownloadHandler()
        {
        }

        /// <summary>Nothing was received: empty.</summary>
        public string text
        {
            get { return string.Empty; }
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
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            return null;
        }
    }

    public class UnityWebRequest
    {
        private const string NoNetwork = "no network";

        private bool done;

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
            get { return done; }
        }

        public string error
        {
            get { return done ? NoNetwork : null; }
        }

        /// <summary>-1 before the request is sent, 1 once it has ended.</summary>
        public float downloadProgress
        {
            get { return done ? 1f : -1f; }
        }

        public ulong downloadedBytes
        {
            get { return 0; }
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

        /// <summary>Ends the request at once with a network error; the operation is already done.</summary>
        public AsyncOperation Send()
        {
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
        /// <summary>No bundle can be had here: null, as Unity gives for a file it cannot load.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return null;
        }
    }
}
