// Stand-in for the Pushwoosh Unity plugin (Pushwoosh, PushwooshUtils, PushwooshException): no push service is
// reachable, so registering reports failure; events, tags and local notifications go nowhere.
using System;
using System.Collections.Generic;

public class Pushwoosh
{
    private static Pushwoosh instance;

    protected Pushwoosh()
    {
    }

    public static string ApplicationCode { get; set; }

    public static string GcmProjectNumber { get; set; }

    public static Pushwoosh Instance
    {
        get { return instance ?? (instance = new Pushwoosh()); }
    }

    public event Action<string> OnRegisteredForPushNotifications;

    public event Action<string> OnFailedToRegisteredForPushNotifications;

    public event Action<string> OnPushNotificationsReceived;

    /// <summary>The device id the service would give; empty, as no registration happens.</summary>
    public string HWID
    {
        get { return string.Empty; }
    }

    public void RegisterForPushNotifications()
    {
        if (OnFailedToRegisteredForPushNotifications != null)
        {
            OnFailedToRegisteredForPushNotifications("Push notifications are not available on this machine.");
        }
    }

    public void UnregisterForPushNotifications()
    {
    }

    public void PostEvent(string eventName, Dictionary<string, object> attributes)
    {
    }

    public void ScheduleLocalNotification(string text, long delay, Dictionary<string, string> userData)
    {
    }

    public void GetTags(Action<IDictionary<string, object>, PushwooshException> handler)
    {
        if (handler != null)
        {
            handler(new Dictionary<string, object>(), null);
        }
    }

    public void SetIntTag(string tagName, int tagValue)
    {
    }

    public void SetStringTag(string tagName, string tagValue)
    {
    }

    public void SetUserId(string userId)
    {
    }
}

public static class PushwooshUtils
{
    public static string DictionaryToJson(IDictionary<string, object> dictionary)
    {
        return MiniJSON.Json.Serialize(dictionary);
    }
}

public class PushwooshException : Exception
{
    public PushwooshException(string message) : base(message)
    {
    }
}
