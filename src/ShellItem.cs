/*
 * A serializable data record for one shell kind: id, prefab, speed, range, radius, sounds and hit
 * effects, plus runtime fields about the owner. ShellItemHolder keeps these records and looks them
 * up by id or name. An explicit cast to int gives the id. IsLocal tells whether this client owns
 * the shell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ShellItem
{
    /// <summary>
    /// -1 marks a record built without an id; the constructor overwrites it.
    /// </summary>
    public int id = -1;
    public string name = string.Empty;
    public GunShellInfo.ShellType type;

    public string prefabName = string.Empty;
    public float speed = 1000.0f;
    public float maxDistance = 1500.0f;
    public float radius = 0.2f;

    public bool trackingOwnersEnabled;
    public bool multipleShotSound;
    public AudioClip shotSound;
    public List<AudioClip> shotSounds;
    public bool multipleBlowSound;
    public AudioClip blowSound;
    public List<AudioClip> blowSounds;
    public GameObject hitPrefab;
    public GameObject terrainHitPrefab;
    public bool continuousFire = false;
    public bool isPrimary = false;

    public ShellItem(int id)
    {
        this.id = id;
    }

    /// <summary>
    /// Gives the id, so (int)item equals item.id; a null item throws NullReferenceException.
    /// </summary>
    public static explicit operator int(ShellItem item)
    {
        return item.id;
    }

    protected static int currentId;
    protected GunShellInfo.ShellType shellType;
    protected int victimId;

    protected float deltaPos;
    protected float flightDistance;
    private List<Shell> ownerActiveShells;

    /// <summary>
    /// Static, so one table is shared by every ShellItem.
    /// </summary>
    private static readonly Dictionary<int, List<Shell>> allActiveShells = new Dictionary<int, List<Shell>>();

    public int Damage { get; protected set; }
    public float OwnerSpeed { get; set; }
    protected int ownerId;

    public bool IsLocal
    {
        get
        {
            // True when ownerId is the local player's id, or when a bot owns the shell and this
            // client is the Photon master client.
            return ownerId == RENRELOR.ExtensionMethods.Instance<RENRELOR.IBattleController>(RENRELOR.StaticType.BattleController).MyPlayerId || (BotOwns && PhotonNetwork.isMasterClient);
        }
    }

    public bool BotOwns { get { return BotDispatcher.IsBotId(ownerId); } }
    protected int hitMask;

    /// <summary>
    /// Picks at random from shotSounds when it has entries; if it is null or empty, shotSound is
    /// used.
    /// </summary>
    public AudioClip ShotSound { get { return shotSounds == null || shotSounds.Count <= 0? shotSound: shotSounds.GetRandomItem(); } }

    public override string ToString()
    {
        return string.Format("GunShellInfo: Name = {0}, Prefab = {1}, Speed = {2}, MaxDistance = {3}, Radius = {4}",
                             name, prefabName, speed, maxDistance, radius);
    }
}
