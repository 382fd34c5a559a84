// Stand-in for PUN classic's room and player types (PhotonPlayer, RoomInfo, Room, RoomOptions, TypedLobby): custom
// properties are kept; setting them in a room raises OnPhotonPlayerPropertiesChanged / OnPhotonCustomRoomPropertiesChanged.
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PhotonPlayer
{
    internal PhotonPlayer()
    {
        ID = -1;
        NickName = string.Empty;
    }

    /// <summary>The actor number: in a room the numeric AuthValues.UserId (else 1), -1 outside one.</summary>
    public int ID { get; internal set; }

    public string NickName { get; set; }

    public Hashtable CustomProperties { get; } = new Hashtable();

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (Room.Merge(CustomProperties, propertiesToSet) && PhotonNetwork.room != null)
        {
            PhotonNetwork.SendMonoMessage("OnPhotonPlayerPropertiesChanged", this, propertiesToSet);
        }
    }
}

public class RoomInfo
{
    internal RoomInfo(string name, int maxPlayers)
    {
        Name = name;
        MaxPlayers = maxPlayers;
    }

    public string Name { get; }

    /// <summary>0 means no limit.</summary>
    public int MaxPlayers { get; }

    public int PlayerCount { get; internal set; }

    public Hashtable CustomProperties { get; } = new Hashtable();
}

public class Room : RoomInfo
{
    internal Room(string name, RoomOptions options) : base(name, options.MaxPlayers)
    {
        IsOpen = options.IsOpen;
        IsVisible = options.IsVisible;
        PlayerCount = 1;
        Merge(CustomProperties, options.CustomRoomProperties);
    }

    public bool IsOpen { get; set; }

    public bool IsVisible { get; set; }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (Merge(CustomProperties, propertiesToSet) && PhotonNetwork.room == this)
        {
            PhotonNetwork.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
        }
    }

    /// <summary>Copies the changes in; a null value removes its key. False when there is nothing to set.</summary>
    internal static bool Merge(Hashtable properties, Hashtable changes)
    {
        if (changes == null || changes.Count == 0)
        {
            return false;
        }
        foreach (System.Collections.DictionaryEntry change in changes)
        {
            if (change.Value == null)
            {
                properties.Remove(change.Key);
            }
            else
            {
                properties[change.Key] = change.Value;
            }
        }
        return true;
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsOpen = true;
    public bool IsVisible = true;
    public Hashtable CustomRoomProperties;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();

    public string Name = string.Empty;
}
