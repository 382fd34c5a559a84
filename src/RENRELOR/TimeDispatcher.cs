/*
 * Runs one slow-motion effect at a time by changing Unity's Time.timeScale from a coroutine. It
 * broadcasts SlomoStateChanged to subscribers when the effect reaches full slow motion and again
 * when it ends. Slomo starts the effect only if none is running, and StopSlomo cancels it and
 * restores normal speed at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RENRELOR {
public class TimeDispatcher : MonoBehaviour, ITimeDispatcher {
    public TimeDispatcher() { }

    SlomoState state;
    public SlomoState State
    {
        get { return state; }
        set
        {
            // Every assignment broadcasts, even when the value is unchanged.
            state = value;
            Event(Message.SlomoStateChanged, state);
        }
    }

    #region IStatic    & Description   //----------------------------------------------
    public bool IsEmpty {get { return false; }}
    public StaticType StaticType {get { return StaticType.TimeDispatcher; }}
    public void SaveInstance() { StaticContainer.Set(StaticType, this); }
    public void DeleteInstance() { StaticContainer.Set(StaticType, null); }
    public string Description {
        get { return "[TimeDispatcher] " + name; }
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
        if (Subscribers.Contains(subscriber)) { return; }
        Subscribers.Add(subscriber); }
    /// <summary>
    /// Удалить из списка подписчиков
    /// </summary>
    public void RemoveSubscriber(ISubscriber subscriber) { Subscribers.Remove(subscriber); }
    /// <summary>
    /// Рассылка всем подписчикам
    /// </summary>
    public void Event(Message message, params object[] parameters) {
        for (int i = 0; i < Subscribers.Count; i++) {  Subscribers[i].Reaction(message, parameters);
        }
    }
    public void Reaction(Message message, params object[] parameters) {

    }
    #endregion

    #region UNITY   //============================================================================    

    void Awake() {
        SaveInstance();
        DontDestroyOnLoad(this);
    }

    void OnDestroy() {
        DeleteInstance();
    }

    Coroutine slomoRoutine;
    /// <summary>
    /// Lowers the time scale to target over fadeIn, holds it for stay real-time seconds, then raises it back to 1 over fadeOut.
    /// </summary>
    public bool Slomo(float fadeIn, float target, float stay, float fadeOut) {
        // Returns false while an effect is running; the routine clears slomoRoutine when it ends,
        // so a later call can start a new one.
        if (slomoRoutine != null) { return false; }

        slomoRoutine = StartCoroutine(SlomoRoutine(fadeIn, target, stay, fadeOut));

        return true;
    }

    public void StopSlomo() {
        if (slomoRoutine != null) {
            StopCoroutine(slomoRoutine);
            slomoRoutine = null;
        }

        // Assigns the field, not State, so stopping sends no SlomoStateChanged.
        state = SlomoState.None;
        Time.timeScale = 1.0f;
    }

    IEnumerator SlomoRoutine(float fadeIn, float target, float stay, float fadeOut) {
        // Time.deltaTime is scaled, so the fade runs at 1/fadeIn per scaled second. For example,
        // going from 1.0 to a target of 0.5 with fadeIn 2 takes 1 scaled second, which is longer
        // in real time.
        float timeScale = Time.timeScale;
        while (Time.timeScale > target && timeScale > 0.2f) {
            timeScale -= Time.deltaTime / fadeIn;
            // The clamp keeps the scale between 0.2 and 1.0 during both fades.
            timeScale = Mathf.Clamp(timeScale, 0.2f, 1.0f);
            Time.timeScale = timeScale;
            yield return new WaitForEndOfFrame();
        }

        // Snaps to the exact target, since the last step can go below it.
        Time.timeScale = target;
        State = SlomoState.Full;

        // A realtime wait, so stay is measured in real seconds and is not stretched by the slowed
        // scale.
        yield return new WaitForSecondsRealtime(stay);

        // Mirrors the fade-in at 1/fadeOut per scaled second, then snaps to 1.0, broadcasts None
        // and frees the slot for the next Slomo.
        timeScale = Time.timeScale;
        while (Time.timeScale < 1.0f) {
            timeScale += Time.deltaTime / fadeOut;
            timeScale = Mathf.Clamp(timeScale, 0.2f, 1.0f);
            Time.timeScale = timeScale;
            yield return new WaitForEndOfFrame();
        }

        Time.timeScale = 1.0f;
        State = SlomoState.None;
        slomoRoutine = null;
    }
    #endregion
}}
