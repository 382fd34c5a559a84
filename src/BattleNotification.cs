/*
 * Shows one notification at a time, with text and icon, through the static ShowNotification entry
 * point, and queues any that arrive while one is on screen. A coroutine hides the panel after
 * timer seconds and then shows the oldest queued entry. Meanwhile Update fades the panel's
 * CanvasGroup out over the final fadeTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleNotification : MonoBehaviour {
    public static BattleNotification instance;
    public Text text;
    public Image icon;

    Coroutine notifCoroutine;
    public float timer = 3;
    public float fadeTime = 1;
    CanvasGroup group;
    float lastShowTime;
    float fade;

    List<NotificationInfo> notificationsQueue = new List<NotificationInfo>();

    void Awake() {
        instance = this;
        group = GetComponent<CanvasGroup>();
        gameObject.SetActive(false);
        // Seconds after showing when the fade begins; with timer 3 and fadeTime 1, fading starts
        // at 2 s.
        fade = timer - fadeTime;
    }

    void Update() {
        if(Time.time - lastShowTime > fade) {
            // Alpha falls linearly from 1 at the fade point to 0 at timer; at 2.5 s with the
            // defaults it is 0.5.
            group.alpha = 1 - (Time.time - (lastShowTime + fade)) / fadeTime;
        }
    }

    void Show(string _text, Sprite _icon) {
        text.text = _text;
        icon.sprite = _icon;
        gameObject.SetActive(true);
        group.alpha = 1;        
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public static void ShowNotification(string text, Sprite icon) {
        if (instance == null) return;
        // A running coroutine means a notification is visible, so the new one waits in the queue.
        if(instance.notifCoroutine != null) {
            instance.notificationsQueue.Add(new NotificationInfo(text, icon));
            return;
        }
        instance.Show(text, icon);
        instance.notifCoroutine = instance.StartCoroutine(instance.NotificationRoutine());
        instance.lastShowTime = Time.time;
    }

    IEnumerator NotificationRoutine() {
        yield return new WaitForSeconds(timer);
        Hide();
        // Cleared before calling ShowNotification so the queued entry is shown instead of being
        // queued again.
        notifCoroutine = null;

        if (notificationsQueue.Count > 0) {
            ShowNotification(notificationsQueue[0].text, notificationsQueue[0].sprite);
            notificationsQueue.RemoveAt(0);
        }
    }
}

public class NotificationInfo {
    public string text;
    public Sprite sprite;
    public NotificationInfo(string _text, Sprite _icon) {
        text = _text;
        sprite = _icon;
    }
}
