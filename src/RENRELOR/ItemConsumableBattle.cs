/*
 * Drives one consumable slot on the battle HUD. OnSetup shows the item and, for Consumables slots,
 * a numbered filled background, then CheckOnNeed picks the busy or available look. A use starts
 * LifeTime, which waits out the item's active clamper and then chains a second LifeTime for the
 * cooldown. Both runs write the shared timer and curTimerType fields, which TimerUpdate reads on
 * each Sec1 tick. Clear stops the routines, resets both clampers and restores the empty look.
 */
#region

using System.Collections;
using Tanks.Battle;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace RENRELOR
{

    public class ItemConsumableBattle : ARController
    {
        public IUIConsumable item;

        [SerializeField]
        private Sprite imageFullSlot;

        [SerializeField]
        private Sprite empty;

        [SerializeField]
        private Text textTime;

        private Coroutine lifeTimeRoutine, coolDownRoutine;
        /// <summary>
        /// True while the slot is shown as available; it gates the one-time switch to the busy look
        /// in CheckOnNeed.
        /// </summary>
        private bool        isActive   = true;
        private Clamper     timer      = new Clamper();
        /// <summary>
        /// Both start equal, so TimerUpdate writes no color until the timer type first changes.
        /// </summary>
        private TypeCounterTime curTimerType = TypeCounterTime.ActiveTimer, PrevTimerType = TypeCounterTime.ActiveTimer;


        protected override void Init()
        {
            if (StaticType.Input.Instance<IInput>().IsMobile)
                view.EnableWidget("Text", false);
        }


        protected override void OnSetup(PSYParams param)
        {
            // An empty parameter at index 0 means the slot has no item, so the view is reset and
            // the rest is skipped.
            item = param.Get<IUIConsumable>(0, null);

            if (item == null)
            {
                Clear();
                CheckOnNeed();
                return;
            }

            var clear = param.Get<bool>(0);

            // When this flag is set, the slot is reset and then still refilled with the item by
            // the steps below.
            if (clear)
            {
                Clear();
                CheckOnNeed();
            }
            else if (item.IsActive && item.ActiveTime.Current > 0 && Mathf.Approximately(item.ActiveTime.Current, item.ActiveTime.Max) || Mathf.Approximately(item.CoolDown.Current, item.CoolDown.Max))
            {
                // Reached when the item is active with a positive active time still at its
                // maximum, or when the cooldown sits at its maximum; && binds tighter than ||, so
                // the cooldown test alone is enough.
                view.PlayAnimation(PSYAnimationEvent.Select);
                if (lifeTimeRoutine != null)
                {
                    Debug.LogWarningFormat(this, "LifeTimeRoutine for '{0}' already exists!", name);
                    StaticType.RoutineManager.Instance<IRoutineManager>().StopStaticRoutine(lifeTimeRoutine);
                }
                lifeTimeRoutine = StaticType.RoutineManager.Instance<IRoutineManager>().StartStaticRoutine(this, LifeTime(item.ActiveTime, TypeCounterTime.ActiveTimer));
            }

            view.SetWidget("Image", item.Sprite);
            view.EnableWidget("Image", true);

            if(item.SlotType == ConsumableSlotType.Consumables)
            {
                view.GetWidget("Background").Image.type = Image.Type.Filled;
                view.SetWidget("Background", imageFullSlot);
                // The slot number is shown one-based, so an index of 0 displays as 1.
                view.SetWidget("TextButton", StaticContainer.MainData.GetNumberBySloId(item.SlotID) + 1);
            }

            // Undoes the zero alpha that Clear sets on this widget.
            view.GetWidget("Text").SetAlpha(255);

            CheckOnNeed();
        }


        /// <summary>
        /// Polls once per frame until the clamper's Current drops to zero or below. For an active
        /// timer, it then starts a nested LifeTime on the cooldown and waits for it, so the text
        /// moves straight on to the cooldown. The nested run finishes first and the outer run after
        /// it; each clears the text, deselects and rechecks.
        /// </summary>
        private IEnumerator LifeTime(Clamper _timer, TypeCounterTime typeCounterTime)
        {
            timer = _timer;
            curTimerType = typeCounterTime;
            while (timer.Current > 0) yield return null;

            if (typeCounterTime == TypeCounterTime.ActiveTimer)
            {
                if (coolDownRoutine != null)
                {
                    StaticType.RoutineManager.Instance<IRoutineManager>().StopStaticRoutine(coolDownRoutine);
                    Debug.LogWarningFormat(this, "CoolDownRoutine for '{0}' already exists!", name);
                }
                coolDownRoutine = StaticType.RoutineManager.Instance<IRoutineManager>().StartStaticRoutine(this, LifeTime(item.CoolDown, TypeCounterTime.CoolDownTimer));
                yield return coolDownRoutine;
            }
            textTime.text = string.Empty;

            view.PlayAnimation(PSYAnimationEvent.Deselect);

            CheckOnNeed();
        }


        private void Clear()
        {
            // Stops every routine started for this controller; the two handles are also stopped by
            // name below.
            StaticType.RoutineManager.Instance<IRoutineManager>().StopAllStaticRoutines(this);
            view.PlayAnimation(PSYAnimationEvent.Deselect);

            view.GetWidget("Background").Image.type = Image.Type.Simple;
            view.SetWidget("Background", empty);

            view.EnableWidget("Image", false);
            view.GetWidget("Text").SetAlpha(0);
            textTime.text = string.Empty;
            EnableUpdate(false, false);

            if (lifeTimeRoutine != null) StaticType.RoutineManager.Instance<IRoutineManager>().StopStaticRoutine(lifeTimeRoutine);
            if (coolDownRoutine != null) StaticType.RoutineManager.Instance<IRoutineManager>().StopStaticRoutine(coolDownRoutine);
            // Zeroing both clampers means CheckOnNeed sees no running timer, and isActive returns
            // to true so the next use replays Select.
            if (item != null)
            {
                item.ActiveTime.Reset();
                item.CoolDown.Reset();
                isActive = true;
            }
        }


        /// <summary>
        /// Only Consumables slots are checked. While either timer is above zero, only the first
        /// call switches to the busy look, shows the time at once and enables update ticks. With no
        /// timer running, a ShellChanger turns busy only when its owner's unit has no ammo, and
        /// otherwise stays as it was. Other types follow CanUse, and a usable item is deselected
        /// and its updates stop.
        /// </summary>
        private void CheckOnNeed()
        {
            if(item == null)
            {
                return;
            }

            if (item.SlotType == ConsumableSlotType.Consumables)
            {
                if (item.ActiveTime.Current > 0 || item.CoolDown.Current > 0)
                {
                    if(isActive)
                    {
                        view.PlayAnimation(PSYAnimationEvent.Select);
                        isActive = false;
                        TimerUpdate();
                        EnableUpdate(true);
                    }
                    return;
                }

                // The item must also implement IConsumableBattle here, or the cast throws
                // InvalidCastException.
                var consumable = (IConsumableBattle) item;
                
                if (consumable.Type == ConsumableType.ShellChanger)
                {
                    if(consumable.Owner != null && consumable.Owner.UnitBattle != null && !consumable.Owner.UnitBattle.HasAmmo)
                    {
                        view.PlayAnimation(PSYAnimationEvent.Select);
                        isActive = false;
                    }
                }
                else if(!consumable.CanUse())
                {
                    view.PlayAnimation(PSYAnimationEvent.Select);
                    isActive = false;
                }
                else
                {
                    view.PlayAnimation(PSYAnimationEvent.Deselect);
                    isActive = true;
                    EnableUpdate(false);
                }
            }
        }


        private void TimerUpdate()
        {
            // Seconds are rounded to the nearest whole number, so 4.6 shows as 5.
            textTime.text = PSYTools.GetTimeString(Mathf.RoundToInt(timer.Current), 1, true, false, false, false, true);
            // Color is written only when the timer type changes: white for active time, red for
            // the cooldown.
            if (curTimerType != PrevTimerType)
            {
                switch (curTimerType)
                {
                    case TypeCounterTime.ActiveTimer:
                        textTime.color = Color.white;
                        break;
                    case TypeCounterTime.CoolDownTimer:
                        textTime.color = Color.red;
                        break;
                }
                PrevTimerType = curTimerType;
            }
        }


        protected override void UpdateEventHandler(PSYUpdateType type)
        {
            // Only Sec1 ticks refresh the text.
            if (type != PSYUpdateType.Sec1) return;
            TimerUpdate();
        }


        protected override void OnDestroy()
        {
            var routineManager = StaticType.RoutineManager.Instance<IRoutineManager>();
            if (routineManager != null)
            {
                routineManager.StopStaticRoutine(lifeTimeRoutine);
                routineManager.StopStaticRoutine(coolDownRoutine);
            }
            base.OnDestroy();
        }
    }
}
