/*
 * Downloads a serialized list of asset bundles from a server once a ServerApproved message
 * arrives, files them by bundle type and hands out assets from them by type and path. Awake
 * registers the component in StaticContainer, and Start builds the type index and subscribes to
 * ServerList and the UI. On ServerApproved the Loading coroutine downloads the bundles one at a
 * time. Each download first reads a CRC from the bundle's manifest, then fetches the bundle while
 * a polling coroutine broadcasts PreLoading progress messages. CheckComplete sends the final
 * PreLoading message once the combined progress reaches the threshold, and Get<T> serves an asset
 * only after every bundle of the requested type reports loaded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace RENRELOR
{
    public class AssetBundlesLoader : MonoBehaviour, IAssetBundlesLoader
    {
        #region url

        [SerializeField]
        private string debugUrl = "https://debug.example/files/projects/TankForce/Assets/";
        [SerializeField]
        private string url = "https://cdn.example/tankforce/assets";
        [SerializeField]
        private bool debug = true;

        /// <summary>
        /// Standalone builds that are neither editor nor development builds use url, and every
        /// other case uses debugUrl. The debug field has no part in this choice; it only turns on
        /// logging.
        /// </summary>
        private string URL
        {
            get
            {
                return Application.isEditor == false && Debug.isDebugBuild == false ?
                    url : debugUrl;
            }
        }

        #endregion

        #region IAssetBundlesLoader 

        [SerializeField]
        private AssetBundleData[] bundles;

        [SerializeField]
        private uint bundleVersion;

        private Dictionary<AssetBundleType, List<AssetBundleData>> dictionary;

        /// <summary>
        /// Each bundle contributes Progress / Length, so the result is the mean. For example, four
        /// bundles at 1, 1, 0.5 and 0 give 0.25 + 0.25 + 0.125 + 0 = 0.625. An empty array gives 0.
        /// </summary>
        private float SummaryProgress
        {
            get
            {
                float progress = 0;
                for (int i = 0; i < bundles.Length; i++)
                {
                    progress += bundles[i].Progress / bundles.Length;
                }
                return progress;
            }
        }

        public bool Loaded
        {
            get
            {
                // The 0.99 threshold leaves room for floating-point rounding, since a sum of
                // fractions that should be exactly 1 can land slightly below it.
                return SummaryProgress >= 0.99f;
            }
        }

        /// <summary>
        /// Returns false in every case.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        private Sprite loadingSprite;
        #endregion

        #region IStatic

        public StaticType StaticType
        {
            get { return StaticType.AssetBundlesLoader; }
        }

        /// <summary>
        /// Registers under the StaticType.AssetBundlesLoader key so other code can reach this
        /// instance through StaticContainer; DeleteInstance clears that key to null.
        /// </summary>
        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        #endregion

        #region ISender

        public string Description
        {
            get
            {
                return "[AssetBundlesLoader] " + name;
            }

            // name here is the Unity object name, so setting Description renames the GameObject.
            set
            {
                name = value;
            }
        }

        private List<ISubscriber> subscribers;

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        /// <summary>
        /// Duplicates are ignored, so Start and the ServerApproved handler can both add the UI
        /// without it receiving each message twice.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
            {
                return;
            }
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Delivers the message and parameters to each subscriber in the order they were added.
        /// </summary>
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        #endregion

        #region ISubscriber

        /// <summary>
        /// ServerApproved is the only message acted on; every other message is ignored.
        /// </summary>
        public void Reaction(
            Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.ServerApproved:
                {
                    AddSubscriber(StaticType.UI.Instance());
                    // Asks the UI to show the loader window before any download starts.
                    Event(Message.LayoutRequest, PSYWindow.Loader);
                    StartCoroutine(Loading());
                    // Reports completion right away when the bundle progress is already at the
                    // threshold.
                    CheckComplete();

                    break;
                }
                default:
                break;
            }
        }

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            SaveInstance();
            // Keeps the loader and its downloaded bundles alive across scene loads.
            DontDestroyOnLoad(this);
        }

        private void OnDestroy()
        {
            DeleteInstance();
            StaticType.ServerList.RemoveSubscriber(this);
        }

        private void Start()
        {
            // The type index is created here, so Get called before Start takes its null-dictionary
            // branch.
            dictionary = new Dictionary<AssetBundleType, List<AssetBundleData>>();

            // This subscription is what lets ServerApproved reach Reaction.
            StaticType.ServerList.AddSubscriber(this);
            AddSubscriber(StaticType.UI.Instance());
        }
        #endregion

        #region interface

        public void SetSpriteByURL(string url, Action<Sprite> callback)
        {
            StartCoroutine(LoadSpriteRoutine(url, callback));
        }

        /// <summary>
        /// The callback receives null for an empty url or a failed request. Otherwise it receives a
        /// sprite that covers the whole texture with its pivot at the centre, (0.5, 0.5).
        /// </summary>
        private IEnumerator LoadSpriteRoutine(string url, Action<Sprite> callback)
        {
            if (url.IsNullOrEmpty())
            {
                callback(null);
                yield break;
            }

            UnityWebRequest loadSprite = UnityWebRequest.GetTexture(url);
            yield return loadSprite.Send();
            Texture2D texture = loadSprite.isError ? null : DownloadHandlerTexture.GetContent(loadSprite);
            loadSprite.Dispose();
            if (texture == null)
            {
                callback(null);
                yield break;
            }
            Rect rect = new Rect(0, 0, texture.width, texture.height);
            callback(Sprite.Create(texture, rect, Vector3.one * .5f));
        }

        private void CheckComplete()
        {
            if (SummaryProgress >= 0.99f)
            {
                Event(Message.PreLoading, true, 1f);
            }
        }

        /// <summary>
        /// Bundles are loaded one after another, each waiting for the previous download to finish.
        /// A bundle whose Bundle is already set skips the download but is still added to the index
        /// for its type, and several bundles can share one type.
        /// </summary>
        private IEnumerator Loading()
        {
            for (int i = 0; i < bundles.Length; i++)
            {
                if (bundles[i].Bundle == null)
                {
                    yield return StartCoroutine(LoadFromServer(bundles[i]));
                }
                List<AssetBundleData> datas = null;
                if (!dictionary.TryGetValue(bundles[i].Type,
                    out datas))
                {
                    datas = new List<AssetBundleData>();
                    dictionary[bundles[i].Type] = datas;
                }
                datas.Add(bundles[i]);
            }
            CheckComplete();
        }

        /// <summary>
        /// Writes one "key: value" line per pair; an empty dictionary yields an empty string.
        /// </summary>
        private string ToStringDict(Dictionary<string, string> dictionary)
        {
            string text = string.Empty;
            foreach (KeyValuePair<string, string> pair in dictionary)
            {
                text += pair.Key + ": " + pair.Value + "\n";
            }
            return text;
        }
        
        /// <summary>
        /// Polls once per frame while the request runs. Frames where downloadProgress is negative
        /// are skipped, so no invalid value is copied or broadcast. One more report follows when
        /// the loop ends.
        /// </summary>
        private IEnumerator Progress(AssetBundleData bundleData,
           UnityWebRequest request)
        {
            while (request.isDone == false)
            {
                yield return null;
                if (request.downloadProgress < 0)
                {
                    continue;
                }
                SendProgress(bundleData, request);
                Event(Message.PreLoading, bundleData.Path, SummaryProgress);
            }
            SendProgress(bundleData, request);
            Event(Message.PreLoading, bundleData.Path, SummaryProgress);
        }

        /// <summary>
        /// The debug line truncates both values. Progress 0.4237 shows as 42%, and 5,500,000 bytes
        /// shows as 5 Mb because of two integer divisions by 1024.
        /// </summary>
        private void SendProgress(AssetBundleData bundleData,
            UnityWebRequest request)
        {
            bundleData.Progress = request.downloadProgress;
            bundleData.Bytes = request.downloadedBytes;

            if (StaticType.DevelopmentData.Instance<IDevelopmentData>().DebugOn == false)
            {
                return;
            }
            PSYGUI.Debug(bundleData.Path, (int)(bundleData.Progress * 100) +
                "% (" + bundleData.Bytes / 1024 / 1024 + " Mb)", false);
        }

        /// <summary>
        /// Reads the second line of the manifest text and skips past the first colon and the
        /// character after it. For the line "key: 42", IndexOf gives 3, cutIndex is 5 and the
        /// parsed text is "42". Fewer than two lines, or text that does not parse, gives 0.
        /// </summary>
        private uint GetCRC(UnityWebRequest request)
        {
            string text = request.downloadHandler.text;
            string[] manifestSplit = text.Split('\n');
            uint result = 0;
            if (manifestSplit.Length > 1)
            {
                int cutIndex = manifestSplit[1].IndexOf(":") + 2;
                string crcString = manifestSplit[1].Substring(cutIndex,
                    manifestSplit[1].Length - cutIndex);
                if (debug)
                {
                    Debug.LogErrorFormat("crcString '{0}', manifestSplit[1] '{1}'",
                        crcString, manifestSplit[1]);
                }
                if (uint.TryParse(crcString, out result) && debug)
                {
                    Debug.LogErrorFormat("CRC '{0}' Original: '{1}'; Result: '{2}'!",
                        request.url, crcString, result);
                }
            }
            return result;
        }

        private IEnumerator LoadFromServer(AssetBundleData bundleData)
        {
            // The manifest URL has the form base/bundleVersion/platform/path.manifest, and the
            // bundle itself sits at the same path without the extension.
            string manifestUrl = URL + "/" + bundleVersion + "/" + StaticType.DevelopmentData.
                Instance<IDevelopmentData>().Platform + "/" + bundleData.Path + ".manifest";
            UnityWebRequest request = UnityWebRequest.Get(manifestUrl);
            yield return request.Send();

            // The CRC is read before the error check, so a failed manifest request still runs
            // GetCRC.
            bundleData.CRC = GetCRC(request);

            if (request.isError)
            {
                Debug.LogErrorFormat("Error on load '{0}' from '{1}' is '{2}'",
                    bundleData.Type, manifestUrl, request.error);
            }
            request.Dispose();

            string completeUrl = URL + "/" + bundleVersion + "/" + StaticType.DevelopmentData.
                Instance<IDevelopmentData>().Platform + "/" + bundleData.Path;

            // bundleData.Version feeds Unity's bundle cache, and a crc argument of 0 turns off
            // Unity's checksum check for this download.
            request = UnityWebRequest.GetAssetBundle(completeUrl, bundleData.Version, 0);
            if (debug)
            {
                Debug.LogErrorFormat("Try to load asset from server '{0}', '{1}'",
                    bundleData.Type, completeUrl);
            }

            // The progress poller starts before Send so it can observe the download while it runs;
            // it is stopped further down once the request has finished.
            Coroutine coroutine = StartCoroutine(Progress(bundleData, request));
            yield return request.Send();

            if (request.isError)
            {
                Debug.LogErrorFormat("Error on load '{0}' from '{1}' is '{2}'",
                    bundleData.Type, completeUrl, request.error);
            }
            AssetBundle bundle = null;

            // GetContent can throw on a failed download. The exception is caught and bundle stays
            // null, so loading continues with the remaining bundles.
            try
            {
                bundle = DownloadHandlerAssetBundle.GetContent(request);
            }
            catch
            {
                Debug.LogError("Error on parce bundles from request! Sounds and effects will be absent!");
            }

            if (bundle == null)
            {
                Debug.LogErrorFormat("Bundle is null on load '{0}' from '{1}' is '{2}'",
                    bundleData.Type, completeUrl, "!");
                PSYGUI.Debug(bundleData.Type.ToString(), "NULL", false);
            }
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
            SendProgress(bundleData, request);
            request.Dispose();
            // Progress is set to 1 even when bundle is null, so SummaryProgress can still reach
            // the completion threshold after a failed download.
            bundleData.Progress = 1;
            bundleData.Bundle = bundle;
            CheckComplete();
            if (debug)
            {
                Debug.LogErrorFormat(RichText.RichString(
                    "Loading done! asset from server '{0}', '{1}'", "color:green"),
                    bundleData.Type, completeUrl);
            }
        }

        /// <summary>
        /// Returns null for an empty path. In the editor the base folder is streamingAssetsPath;
        /// elsewhere it is the "assetbundles" folder under persistentDataPath.
        /// </summary>
        private AssetBundle LoadFromFile(string path)
        {
            if (path.IsNullOrEmpty())
            {
                return null;
            }
            string folderPath = System.IO.Path.Combine(Application.persistentDataPath, "assetbundles");

            if (Application.isEditor)
            {
                folderPath = Application.streamingAssetsPath;
            }

            folderPath = System.IO.Path.Combine(folderPath, path);
            if (debug)
            {
                Debug.LogErrorFormat("Try to load from file '{0}': '{1}'", path, folderPath);
            }
            return AssetBundle.LoadFromFile(folderPath);
        }

        /// <summary>
        /// Returns null when the index does not exist yet, when the type has no entry or no
        /// bundles, when any bundle of the type is not loaded yet, or when no bundle contains the
        /// asset.
        /// </summary>
        public T Get<T>(AssetBundleType type, string path) where T : UnityEngine.Object
        {
            if (dictionary == null)
            {
                Debug.LogError("Dicionary is null");
                return null;
            }
            List<AssetBundleData> bundles = null;
            if (!dictionary.TryGetValue(type, out bundles))
            {
                return default(T);
            }

            for (int i = 0; i < bundles.Count; i++)
            {
                if (bundles[i].Loaded == false)
                {
                    Debug.LogErrorFormat("Bundles data '{0}': '{1}' is not loaded yet!",
                        type, bundles[i].Path);
                    return null;
                }
            }
            if (bundles.Count == 0)
            {
                return default(T);
            }
            // Asset names are lowercased and given a fixed prefix plus the first bundle's
            // Extension. If Extension were ".prefab", the path "Tanks/Heavy" would become
            // "assets/_assetbundles/tanks/heavy.prefab". That one name is then looked up in every
            // bundle of the type.
            string lowRegistreName = "assets/_assetbundles/" + path.ToLower()
                + bundles[0].Extension;

            if (debug)
            {
                Debug.LogErrorFormat("Try to load '{0}': '{1}'", type,
                lowRegistreName);
            }
            // Bundles are searched in the order Loading indexed them, and the first match is
            // returned.
            for (int i = 0; i < bundles.Count; i++)
            {
                T tmp = bundles[i].Bundle.LoadAsset<T>(lowRegistreName);
                if (tmp != null)
                {
                    return tmp;
                }
            }
            Debug.LogErrorFormat("Not found '{0}': '{1}'", type,
                lowRegistreName);
            return default(T);
        }
        #endregion
    }
}
