/*
 * A debug window toggled by ShowWindowSets. While it is shown, a coroutine wakes every timer
 * seconds, reads the current battle unit's settings, adds a row for each setting not yet listed
 * and writes every value into its row. Hiding deactivates the object, which stops the coroutine;
 * the rows remain, so the next Show reuses them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR.UI
{
    public class WindowSettingsDebugger : Window
    {
        [SerializeField]
        private Transform root;
        [SerializeField]
        private Text vehicle;

        Dictionary<Setting, IItem> items;

        [SerializeField] float timer = 1f;

        public override void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.ShowWindowSets:
                    // Each message flips visibility: a shown window hides, and a hidden one shows
                    // and restarts the update loop.
                    if (!gameObject.activeSelf)
                    {
                        Show();
                    }
                    else
                    {
                        Show(false);
                    }
                    break;
            }
        }

        protected override void Start()
        {
            base.Start();
        }

        public void Show()
        {
            Show(true);
            StartCoroutine(UpdateList(timer));
        }

        IEnumerator UpdateList(float t)
        {
            if(items == null)
            {
                items = new Dictionary<Setting, IItem>();
            }

            int iteration = 0;

            while (true)
            {
                yield return new WaitForSeconds(t);

                VehicleController current = StaticContainer.BattleController.CurrentUnit;

                // With no current unit the tick is skipped, and the counter does not advance.
                if (current == null)
                {
                    continue;
                }
                // The counter changes on every tick, which shows the loop is running, and it
                // starts again from 0 with each Show.
                vehicle.text = current.UnitBattle.Name + " " + iteration;
                for (int i = 0; i < current.Settings.Count; i++)
                {
                    IItem item = null;
                    // A row's index i is fixed when the row is created; later ticks only change
                    // its text.
                    Setting key = (Setting)(current.Settings.Names[i]);
                    Clamper val = current.Settings.Values[i];
                    if (!items.TryGetValue(key, out item))
                    {
                        item = StaticContainer.ItemsFactory.Create(ItemType.ItemSetting, root, i, key, val);
                        items.Add(key, item);
                    }
                    item.UpdateText(val.ToString());
                }
                iteration++;
            }
        }
    }
}
