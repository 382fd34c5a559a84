/*
 * Chooses the game server, measures latency to each server's Photon region and colours servers by
 * ping for the server picker. Start runs Interrigate: with a valid saved server it switches
 * protocol and approves at once, otherwise it asks the UI to show the picker, connects to the
 * Photon name server and, once regions are known, queries each server for its Photon settings. The
 * first server matched to a region starts a shared ping loop that refreshes every server's ping
 * and colour every three seconds, until a ServerPicked message stops it and approves the chosen
 * server.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class ServerList : MonoBehaviour, IServerList, IStatic, ISender, ISubscriber
    {
        [SerializeField]
        private Color[] colors;
        [SerializeField]
        private ServerChecker[] servers;
        private bool regionRequested;
        private Coroutine pingRoutine;
        private PhotonPingManager pingManager;
        private List<ISubscriber> subscribers;
        /// <summary>
        /// Index into servers, restored from PlayerPrefs in Awake; -1 means none chosen, and the
        /// name properties return placeholders for any index out of range.
        /// </summary>
        private int serverId = -1;
        
        public string ServerURL
        {
            get
            {
                return serverId < 0 || serverId >= servers.Length ? "None" : servers[serverId].URL;
            }
        }

        public string ServerName
        {
            get
            {
                return serverId < 0 || serverId >= servers.Length ? "None" : servers[serverId].Name;
            }
        }

        public string ShortServerName
        {
            get
            {
                return serverId < 0 || serverId >= servers.Length ? "00" : servers[serverId].ShortName;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        public StaticType StaticType
        {
            get
            {
                return StaticType.ServerList;
            }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }

        public string Description
        {
            get
            {
                return "[ServerList] " + base.name;
            }
            set
            {
                base.name = value;
            }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
                return;
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
                Subscribers[i].Reaction(message, parameters);
        }

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.DataResponse:
                    DataKey key = parameters.Get<DataKey>(0);
                    switch (key)
                    {
                        case DataKey.PhotonSettings:
                            Dictionary<string, object> settingsDict = parameters.Get<Dictionary<string, object>>(0);
                            // Missing fields fall back to the eu region and UDP.
                            parameters.Get<ServerChecker>(0).RegionCode = settingsDict.ExtractOrDefault("region", CloudRegionCode.eu);
                            parameters.Get<ServerChecker>(0).Protocol = settingsDict.ExtractOrDefault("protocol", ExitGames.Client.Photon.ConnectionProtocol.Udp);
                            regionRequested = false;
                            break;
                    }
                    break;
                case Message.ServerPicked:
                    int id = parameters.Get<int>(0);
                    // The id must be a valid index into servers as filtered by Interrigate, since
                    // it is used directly.
                    serverId = id;
                    PlayerPrefs.SetInt("ServerId", serverId);
                    string url = servers[id].URL;
                    Debug.LogFormat("Set server! ID: {0}; URL: {1}", id, url);
                    PlayerPrefs.SetString("URL", url);
                    PhotonNetwork.SwitchToProtocol(servers[id].Protocol);
                    // Stopping the loop leaves pingManager set, so no later PingToServer result
                    // starts it again.
                    if(pingRoutine != null)
                        StopCoroutine(pingRoutine);
                    // The current peer is disconnected before approval is announced.
                    PhotonNetwork.networkingPeer.Disconnect();
                    Event(Message.ServerApproved);
                    break;
                case Message.SettingsChanged:
                    if (parameters.Get<GameSettingsParameter>(0) == GameSettingsParameter.Server)
                        PlayerPrefs.SetInt("ServerId", -1);
                    break;
            }
        }

        private void Awake()
        {
            // Read here, before Start runs Interrigate, which uses it to decide whether to show
            // the picker.
            serverId = PlayerPrefs.GetInt("ServerId", -1);
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();
            ExtensionMethods.Instance(StaticType.UI).RemoveSubscriber(this);
            ExtensionMethods.Instance(StaticType.Options).RemoveSubscriber(this);
        }

        private void Start()
        {
            AddSubscriber(ExtensionMethods.Instance(StaticType.UI));
            AddSubscriber(ExtensionMethods.Instance(StaticType.AssetBundlesLoader));
            ExtensionMethods.Instance(StaticType.UI).AddSubscriber(this);
            ExtensionMethods.Instance(StaticType.Options).AddSubscriber(this);
            RefreshServers();
        }

        public void RefreshServers()
        {
            StartCoroutine(Interrigate());
        }

        private IEnumerator Interrigate()
        {
            yield return null;
            var list_ = new List<ServerChecker>(servers);
            // Release builds and builds where the UI reports IsSteam drop servers marked Debug,
            // and the array itself is replaced, so a saved serverId refers to the filtered order.
            // Example: with servers [A (debug), B], B moves from index 1 to 0.
            if (!Debug.isDebugBuild || ExtensionMethods.Instance<IUI>(StaticType.UI).IsSteam)
            {
                list_.Clear();
                for (int i = 0; i < servers.Length; i++)
                {
                    if (servers[i].Debug)
                        continue;
                    list_.Add(servers[i]);
                }
                servers = list_.ToArray();
            }
            // A saved index that no longer fits the array is treated like no choice.
            if (serverId == -1 || serverId > servers.Length - 1)
                Event(Message.LayoutRequest, PSYWindow.PickServer, servers);
            else
            {
                PhotonNetwork.SwitchToProtocol(servers[serverId].Protocol);
                Event(Message.ServerApproved);
                yield break;
            }
            // iOS and macOS players are switched to TCP on port 4530 before contacting the name
            // server.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                PhotonNetwork.SwitchToProtocol(ExitGames.Client.Photon.ConnectionProtocol.Tcp);
                PhotonNetwork.PhotonServerSettings.ServerPort = 4530;
                if (Debug.isDebugBuild)
                    PSYGUI.Debug("Protocol", PhotonNetwork.networkingPeer.TransportProtocol);
            }
            PhotonNetwork.networkingPeer.AppId = "YOUR_PHOTON_APP_ID";
            PhotonNetwork.networkingPeer.ConnectToNameServer();
            // Polls once a second until the name server has returned its region list, with no time
            // limit.
            while (PhotonNetwork.networkingPeer.AvailableRegions == null)
            {
                yield return new WaitForSeconds(1.0f);
            }
            var regions = PhotonNetwork.networkingPeer.AvailableRegions;
            if (regions == null)
                yield break;
            // Each server is queried in its own coroutine, so answers can arrive in any order.
            for (int i = 0; i < servers.Length; i++)
                StartCoroutine(PingToServer(servers[i], regions));
        }

        private IEnumerator PingToServer(ServerChecker server, List<Region> regions)
        {
            var path = server.URL + "/options/photon";
            // A one-byte body makes WWW send a POST rather than a GET.
            byte[] formData = new byte[1];
            var request = new WWW(path, formData);
            while (!request.isDone)
                yield return null;
            if (!request.error.IsNullOrEmpty())
                Debug.LogErrorFormat("Request to: '{0}'! Error: '{1}'; Status: '{2}'", request.url, request.error, request.responseHeaders.DebugString(" "));
            else
            {
                Debug.LogFormat("'{0}' server answer: '{1}'", server.URL, request.text);
                Dictionary<string, object> dict = (Dictionary<string, object>)(MiniJSON.Json.Deserialize(request.text));
                if (!dict.ContainsKey("region"))
                {
                    Debug.LogErrorFormat("'{0}' => server answer does not contains photon settings! '{1}'", server.URL, request.text);
                    yield break;
                }
                // Routes the settings through Reaction, which reads the DataKey, server and
                // dictionary from the parameters and sets RegionCode and Protocol on this server.
                Reaction(Message.DataResponse, DataKey.PhotonSettings, server, dict);
                for (int i = 0; i < regions.Count; i++)
                {
                    // Only the first region with a matching code is assigned.
                    if (server.RegionCode == regions[i].Code)
                    {
                        server.Region = regions[i];
                        // The first server to match a region creates the ping manager and starts
                        // the single shared ping loop.
                        if(pingManager == null)
                        {
                            pingManager = new PhotonPingManager();
                            pingRoutine = StartCoroutine(PingCoroutine());
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the HTTP status line from the STATUS header, or from the NULL header when STATUS
        /// is absent, and returns its code. Example: "HTTP/1.1 404 Not Found" splits into three
        /// parts and returns 404; with no usable status line it returns -1.
        /// </summary>
        private int ParseStatus(Dictionary<string, string> responseHeaders)
        {
            string status = string.Empty;
            if (responseHeaders.ContainsKey("NULL"))
                status = responseHeaders["NULL"];
            if (responseHeaders.ContainsKey("STATUS"))
                status = responseHeaders["STATUS"];
            int HTTPCode = -1;
            string HTTPDescription = string.Empty;
            if (!string.IsNullOrEmpty(status))
            {
                string[] splittedStatus = status.Split(new char[] { ' ' }, 3);
                if (splittedStatus.Length > 2)
                {
                    HTTPCode = System.Convert.ToInt32(splittedStatus[1]);
                    HTTPDescription = splittedStatus[2];
                }
            }
            else if(responseHeaders.Count > 0)
            {
                Debug.LogError("Status header not found! Response headers: " + MiniJSON.Json.Serialize(responseHeaders));
            }
            return HTTPCode;
        }

        private IEnumerator PingCoroutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(3f);
                for (int i = 0; i < servers.Length; i++)
                {
                    ServerChecker server = servers[i];
                    if (server.Region == null)
                        continue;
                    // Pings run one after another, each awaited before the next server, so one
                    // pass lasts three seconds plus all ping times.
                    yield return StartCoroutine(pingManager.PingSocket(server.Region));
                    server.UpdatePing();
                    Debug.LogWarningFormat("Ping to '{0}' is '{1}'", server.RegionCode, server.Ping);
                    server.Color = GetColor(server.Ping);
                }
            }
        }

        private Color GetColor(int ping)
        {
            var colorId = colors.Length - 1;
            // Bands: below 200 uses colors[0], below 300 colors[1], below 400 colors[2], anything
            // else the last entry; for example, 250 gives colors[1]. colors needs at least three
            // entries for the lower bands.
            if (ping < 200)
                colorId = 0;
            else if(ping < 300)
                colorId = 1;
            else if(ping < 400)
                colorId = 2;
            return colors[colorId];
        }
    }
}
