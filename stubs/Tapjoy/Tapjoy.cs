// Stand-in for the Tapjoy Unity SDK (TapjoyUnity): no offer wall is reachable. Connect succeeds and OnConnectSuccess
// is raised on the next frame by the TapjoyComponent; placements never have content.
using System;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        internal static bool connectPending;

        public static event Action OnConnectSuccess;

        public static event Action OnConnectFailure;

        public static bool IsConnected { get; private set; }

        public static void Connect()
        {
            IsConnected = true;
            connectPending = true;
        }

        public static void SetUserID(string userId)
        {
        }

        public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId)
        {
        }

        internal static void RaiseConnectSuccess()
        {
            connectPending = false;
            if (OnConnectSuccess != null)
            {
                OnConnectSuccess();
            }
        }
    }

    public class TJPlacement
    {
        private TJPlacement()
        {
        }

        public static event Action<TJPlacement> OnContentShow;

        public static TJPlacement CreatePlacement(string placementName)
        {
            return new TJPlacement();
        }

        public void RequestContent()
        {
        }

        public bool IsContentReady()
        {
            return false;
        }
    }

    public class TapjoyComponent : MonoBehaviour
    {
        public TapjoySettings settings = new TapjoySettings();

        private void Update()
        {
            if (Tapjoy.connectPending)
            {
                Tapjoy.RaiseConnectSuccess();
            }
        }
    }

    [Serializable]
    public class TapjoySettings
    {
        public PlatformSettings AndroidSettings = new PlatformSettings();
        public PlatformSettings IosSettings = new PlatformSettings();
    }

    [Serializable]
    public class PlatformSettings
    {
        public string SdkKey = string.Empty;
        public string PushKey = string.Empty;
    }
}

namespace TapjoyUnity.Internal
{
    // Named only in a using directive (TapJoy.cs); the namespace needs one type to exist.
    internal static class NamespaceMarker
    {
    }
}
