/*
 * Keeps a per-team roster of tank icons, driven by PSYManager events. A battle start adds an icon,
 * or replaces the one for the same player and unit, and a destroyed unit grays its icon. Each team
 * has a list that decides where new icons go, and a lookup keyed by player and unit ids finds any
 * icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR.UI
{

    public class TankListPanel : MonoBehaviour, IPSYEventHandler
    {
        Dictionary<int, List<IItem>> items;
        Dictionary<string, IItem> itemsByPlayerUnit;

        public string Description { get { return "[TankListPanel]" + name; } set { name = value; } }

        void Start()
        {
            PSYManager.AddSubscriber(this);
        }

        void OnDestroy()
        {
            PSYManager.RemoveSubscriber(this);
        }

        public void PSYEventHandler(PSYEvent e, PSYParams param)
        {
            switch (e)
            {
                case PSYEvent.UnitBattleDestroyed:
                    this.RemoveItem(param.Get<int>(0), param.Get<int>(1));
                    break;
                case PSYEvent.UnitBattleStarted:
                    this.AddNewItem(param.Get<int>(0), param.Get<int>(1), param.Get<IUnitBattle>(0));
                    break;
            }
        }

        void AddNewItem(int playerID, int team, IUnitBattle unit)
        {
            UnitClass tClass = unit.UnitClass;

            // Both collections are created together on the first start event; RemoveItem checks
            // for null because a destroy event may arrive first.
            if (items == null)
            {
                items = new Dictionary<int, List<IItem>>();
                itemsByPlayerUnit = new Dictionary<string, IItem>();
            }

            if (!items.ContainsKey(team))
            {
                items.Add(team, new List<IItem>());
            }

            string key = playerID + "_" + unit.ID;
            IItem item = null;
            // New icons take slot -(count + 2) for team 0 and +(count + 2) for other teams. The
            // first team-0 icon gets -2 (x = -108) and the first team-1 icon gets 2 (x = 108), so
            // the two teams grow outward on opposite sides.
            int index = -(items[team].Count + 2) * (team != 0 ? -1 : 1);

            if (itemsByPlayerUnit.TryGetValue(key, out item))
            {
                // The old icon is destroyed and removed from both collections, so the Add below
                // does not meet a duplicate key.
                item.DesrtoySelf();
                itemsByPlayerUnit.Remove(key);
                index = -(items[team].IndexOf(item) + 2) * (team != 0 ? -1 : 1);
                items[team].Remove(item);
            }
            Debug.Log(name + " AddNewItem - Tank: " + unit.Name + "; Tank Class: " + tClass + "; Team: " + team + "; PlayerID: " + playerID + "; unitID: " + unit.ID, this);
            item = StaticContainer.ItemsFactory.Create(ItemType.ItemTankClass, transform, tClass, team, index, true);
            items[team].Add(item);
            itemsByPlayerUnit.Add(key, item);
        }

        void RemoveItem(int playerID, int unitID)
        {
            string key = playerID + "_" + unitID;
            IItem item = null;
            if (itemsByPlayerUnit != null)
            {
                if (itemsByPlayerUnit.TryGetValue(key, out item))
                {
                    // The grayed icon stays in the lookup, so a later start for the same unit
                    // replaces it.
                    item.Initialize(new object[] { false });
                }
            }
        }
    }
}
