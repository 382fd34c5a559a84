/*
 * Tracks which battle units this client shows and sends the map and screen marker changes for them
 * to its subscribers, with the UI added at Start. A new unit goes through UnitCreated, which waits
 * frame by frame for the game manager's team and then calls UnitCreatedResult. There, allies get
 * markers on every window, while enemies get only the command indicator until UnitAimed adds them
 * everywhere. Destruction, reached by a dispatcher kill event or a GameController message, removes
 * the marker from all three windows. Health and damage events are also applied to bots owned by
 * other clients, so their hit points follow the incoming values.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace RENRELOR {/// <summary>
/// This Message dispatcher "broadcasting" only (to DEAD propogation)
/// </summary>
public class TeamManager : MonoBehaviour, ITeamManager {

    public TeamManager() { }

    /// <summary>
    /// Units already given full markers: own-team units at creation, enemies once aimed.
    /// UnitCreatedResult and UnitAimed both check it first, so a unit is registered and announced
    /// at most once.
    /// </summary>
    List<IUnitBehaviour> unitsBattle;
    protected virtual List<IUnitBehaviour> UnitsBattle {
        get {
            if (unitsBattle == null) {
                unitsBattle = new List<IUnitBehaviour>();
            }
            return unitsBattle;
        }
    }


    #region IStatic    & Description   //----------------------------------------------
    public bool IsEmpty {get { return false; }}
    public StaticType StaticType {get { return StaticType.TeamManager; }}
    /// <summary>
    /// Registers under StaticType.TeamManager in StaticContainer; Awake calls this, and OnDestroy
    /// clears the slot through DeleteInstance.
    /// </summary>
    public void SaveInstance() { StaticContainer.Set(StaticType, this); }
    public void DeleteInstance() { StaticContainer.Set(StaticType, null); }
    public string Description {
        get { return "[TeamsDispatcher] " + name; }
        set { name = value; }
    }
    #endregion

    #region ISender - ISubscriber    //----------------------------------------------
    List<ISubscriber> subscribers;
    public List<ISubscriber> Subscribers { get {
            if (subscribers == null) { subscribers = new List<ISubscriber>(); }
            return subscribers;
        }
    }
    /// <summary>
    /// Добавить в список подписчиков
    /// </summary>
    public void AddSubscriber(ISubscriber subscriber) {
        // Duplicates are ignored, so each subscriber receives each event once.
        if (Subscribers.Contains(subscriber)) { return; }
        Subscribers.Add(subscriber); }
    /// <summary>
    /// Удалить из списка подписчиков
    /// </summary>
    public void RemoveSubscriber(ISubscriber subscriber) { Subscribers.Remove(subscriber); }

    /// <summary>
    /// Рассылка всем подписчикам
    /// </summary>
    public void Event(Message message, params object[] _parameters) {
        for (int i = 0; i < Subscribers.Count; i++) {  Subscribers[i].Reaction(message, _parameters);
        }
    }
    /// <summary>
    /// Handles messages from the GameController it subscribes to at Start. A created unit is passed
    /// on to the unit class indicators, and a destroyed one takes the same removal path as a
    /// dispatcher kill event.
    /// </summary>
    public void Reaction(Message message, params object[] parameters) {
        switch (message) {
            case Message.UnitBattleCreated:
                IUnitBehaviour unit = parameters.Get<IUnitBehaviour>(0);
                ExtensionMethods.Instance<IUnitClassIndicators>(StaticType.UnitClassIndicators).UnitCreated(unit.OwnerID, unit.Team, unit.UnitBattle.ID);
                break;
            case Message.UnitBattleDestroyed:
                IUnitBehaviour destroyed = parameters.Get<IUnitBehaviour>(0);
                UnitBattleDestroyed(destroyed);
                break;
        }
    }
    #endregion


    /// <summary>
    /// Yields one frame at a time while GameManager.Team is negative, because UnitCreatedResult
    /// compares each unit's team with that value.
    /// </summary>
    IEnumerator WaitForTeam(IUnitBehaviour unit) {

        while (StaticContainer.GameManager.Team < 0) {
            yield return null;
        }

        UnitCreatedResult(unit);
    }


    void UnitBattleDestroyed(IUnitBehaviour destroyed) {
        if (destroyed == null) { return; }
        UnitsBattle.Remove(destroyed);

        // Subscribers receive the owner ID and the battle ID, not the unit object itself.
        Event(Message.UnitBattleDestroyed, destroyed.OwnerID, destroyed.UnitBattle.ID);

        IUnitIndicator indicator = destroyed.Indicator;
        List<PSYWindow> indicatorTypes = new List<PSYWindow>();
        indicatorTypes.Add(PSYWindow.BattleIndicators);
        indicatorTypes.Add(PSYWindow.BattleMiniMap);
        indicatorTypes.Add(PSYWindow.BattleIndicatorCommands);
        // Removal always targets all three windows, whichever subset the unit was added to.
        StartCoroutine(SendIndicator(Message.RemoveMapIndicator, indicator, indicatorTypes));
    }

    IEnumerator SendIndicator(Message message, IUnitIndicator indicator, List<PSYWindow> indicatorTypes) {
        // The send is delayed by one frame, so IsAvailable is read a frame after the call rather
        // than at it.
        yield return null;

        // Only additions are filtered: an unavailable indicator is never added, but a removal is
        // always sent.
        if (message == Message.AddMapIndicator && !indicator.IsAvailable) { yield break; }

        Event(message, indicator, indicatorTypes);
    }


    #region UNITY   //============================================================================
    private void Awake() {
        // Kept across scene loads and registered so other code can reach it through
        // StaticType.TeamManager.
        DontDestroyOnLoad(this);
        SaveInstance();
    }

    private void Start() {
		ExtensionMethods.AddSubscriber(StaticType.GameController, this);
        AddSubscriber(ExtensionMethods.Instance(StaticType.UI));

        // Each of these subscriptions is matched by an Unsubscribe in OnDestroy.
        Dispatcher.Subscribe(EventId.TankHealthChanged, OnUnitHealthChange);
        Dispatcher.Subscribe(EventId.TankTakesDamage, OnUnitTakesDamage);
        Dispatcher.Subscribe(EventId.TankKilled, OnUnitKilled);
    }

        //Временный костыль
    private void OnUnitHealthChange(EventId id, EventInfo ei) {
        EventInfo_II info = (EventInfo_II)ei;
        int unitID = info.int1;
        int armor = info.int2;

        VehicleController unit = null;
        if (StaticContainer.BattleController.Units.TryGetValue(unitID, out unit)) {
            // Only bots whose PhotonView belongs to another client are updated; player vehicles
            // and bots owned here are skipped.
            if (unit.IsBot && !unit.PhotonView.isMine) {
                unit.HPSystem.SetArmor(armor, -1, false);
            }
        }
    }

    public void UnitAimed(IUnitBehaviour aimed, bool byMe) {
        if (aimed == null) { return; }
        // Only untracked enemies continue, which also keeps the Detection statistic from counting
        // the same unit twice.
        if (UnitsBattle.Contains(aimed)) { return; }
        if (aimed.Team == ExtensionMethods.Instance<IGameManager>(StaticType.GameManager).Team) { return; }

        if (byMe) {
            // Only a detection by the local player adds 1.0 to its Detection statistic.
            StaticContainer.BattleController.CurrentUnit.Event(Message.StatisticUpdate, StatisticParameter.Detection, 1.0f);
        }

        UnitsBattle.Add(aimed);
        aimed.IsDetected = true; 

		IUnitIndicator newIndicator = aimed.Indicator;
        List<PSYWindow> newIndicatorTypes = new List<PSYWindow>();
        newIndicatorTypes.Add(PSYWindow.BattleMiniMap);
        newIndicatorTypes.Add(PSYWindow.BattleIndicators);
        newIndicatorTypes.Add(PSYWindow.BattleIndicatorCommands);

        StartCoroutine(SendIndicator(Message.AddMapIndicator, newIndicator, newIndicatorTypes));
    }

    public void UnitCreatedResult(IUnitBehaviour unit) {
        List<PSYWindow> indicatorTypes = new List<PSYWindow>();
        indicatorTypes.Add(PSYWindow.BattleIndicatorCommands);
		// Allies also get the minimap and screen indicators. An enemy created here shows only on
		// BattleIndicatorCommands until UnitAimed puts it on the minimap.
		if (unit.Team == StaticContainer.GameManager.Team) {
            indicatorTypes.Add(PSYWindow.BattleMiniMap);
            indicatorTypes.Add(PSYWindow.BattleIndicators);


            // An ally that is already stored returns here before any message is sent. Enemies are
            // not stored, so repeated calls for an enemy send again.
            if (UnitsBattle.Contains(unit)) { return; }
            UnitsBattle.Add(unit);
		}

        StartCoroutine(SendIndicator(Message.AddMapIndicator, unit.Indicator, indicatorTypes));

        // Without a UnitBattle there is no battle ID, so the class indicator and the
        // UnitBattleCreated broadcast are skipped, though the marker was already sent.
        if (unit.UnitBattle == null) { return; }
        ExtensionMethods.Instance<IUnitClassIndicators>(StaticType.UnitClassIndicators).UnitCreated(unit.OwnerID, unit.Team, unit.UnitBattle.ID); 

        Event(Message.UnitBattleCreated, unit);
    }

    public void UnitCreated(IUnitBehaviour unit)
    {
        if (unit == null) {
            return; }

        StartCoroutine(WaitForTeam(unit));
    }






    protected virtual void OnUnitKilled(EventId id, EventInfo info) {
        EventInfo_II ei = (EventInfo_II)info;
        int unitID = ei.int1;

        VehicleController unit = null;
        if (StaticContainer.BattleController.Units.TryGetValue(unitID, out unit)) {
            UnitBattleDestroyed(unit);
        }
    }

    //Большой костыль
    private void OnUnitTakesDamage(EventId id, EventInfo ei) {
        EventInfo_U info = (EventInfo_U)ei;

        // Payload positions: 0 is the unit ID, 1 the armor, 2 the damage, 3 the attacker and 4 the hit point.
        int unitID = (int)info[0];
        int armor = (int)info[1];
        int damage = (int)info[2];
        Vector3 hitPoint = (Vector3)info[4];
        // A payload of five entries leaves notifyHp false.
        bool notifyHp = info.Length > 5 ? (bool)info[5] : false;

        VehicleController unit = null;
        if (StaticContainer.BattleController.Units.TryGetValue(unitID, out unit)) {
            if(unit.IsBot && !unit.PhotonView.isMine) {
                unit.HPSystem.ChangeHitPoints(damage, (int)info[3], notifyHp);
            }
        }
    }

    private void OnDestroy() {
        // Undoes the Start subscriptions and the StaticContainer registration; the UI stays in
        // Subscribers.
        ExtensionMethods.RemoveSubscriber(StaticType.GameController, this);
        DeleteInstance();

        Dispatcher.Unsubscribe(EventId.TankHealthChanged, OnUnitHealthChange);
        Dispatcher.Unsubscribe(EventId.TankTakesDamage, OnUnitTakesDamage);
        Dispatcher.Unsubscribe(EventId.TankKilled, OnUnitKilled);
    }

    #endregion

    public ITeam[] TeamsInBattle { get { return null; } }
    public IPlayer[] Players {  get { return null; } }

    public Color GetColor(int team) {
        return new Color();
    }

    public void AddScore(int team) { }
    public void Defeat(int team) { }
    public void Victory(int team) { }
}}
