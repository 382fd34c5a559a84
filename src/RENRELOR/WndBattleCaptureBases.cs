/*
 * Shows one progress indicator for each base being captured in battle and lays the visible ones
 * out in a row. Base descriptions are read lazily from the indicator list registered for this
 * window. Each capture message from the base dispatcher creates an item for its base the first
 * time that base appears, then updates the item's progress, which may open or close it. Whenever
 * an item's open state flips, every open item is repositioned.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENRELOR
{
    public class WndBattleCaptureBases : ARController, ISubscriber
    {
        [SerializeField]
        private TypeBattle typeBattleItem;
        [SerializeField]
        private ARController panel;
        [SerializeField]
        private RectTransform panelRectTransform;
        [SerializeField]
        private float step = 20f;
        private float startPosition;
        private float widthItem = 136f;

        private Dictionary<int, ItemBattleBaseIndicator> items;
        private Dictionary<int, IBaseIndicator> bases;

        /// <summary>
        /// Built on first access and then cached, keyed by BaseID, so a later entry with the same
        /// BaseID replaces the earlier one. If no indicator list exists for this window yet, the
        /// empty dictionary is still cached, and later registrations are not read.
        /// </summary>
        private Dictionary<int, IBaseIndicator> Bases
        {
            get
            {
                if (bases == null)
                {
                    bases = new Dictionary<int, IBaseIndicator>();
                    if (!ARGUEStatic.IndicatorsDict.ContainsKey(PSYWindow.BattleCaptureBases))
                    {
                        return bases;
                    }
                    IIndicator bi = null;
                    List<IIndicator> baseInfoBase = ARGUEStatic.IndicatorsDict[PSYWindow.BattleCaptureBases];
                    for (int i = 0; i < baseInfoBase.Count; i++)
                    {
                        bi = baseInfoBase[i];
                        bases[((IBaseIndicator)bi).BaseID] = (IBaseIndicator)bi;
                    }
                }
                return bases;
            }
        }

        private Dictionary<int, ItemBattleBaseIndicator> Items
        {
            get
            {
                if (items == null)
                {
                    // The capacity comes from Bases, so reading Items forces the base dictionary
                    // to be built first.
                    items = new Dictionary<int, ItemBattleBaseIndicator>(Bases.Count);
                }
                return items;
            }
        }

        protected override void Init()
        {
            // Removing before adding keeps a repeated Init from subscribing the same window twice.
            StaticType.BaseDispatcher.RemoveSubscriber(this);
            StaticType.BaseDispatcher.AddSubscriber(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            StaticType.BaseDispatcher.RemoveSubscriber(this);
        }

        public string Description
        {
            get
            {
                return "[CapturingPanel] " + name;
            }
            set
            {
                name = value;
            }
        }

        public void Reaction(Message type, params object[] parameters)
        {
            if (type != Message.CaptureBase)
            {
                return;
            }

            ItemBattleBaseIndicator item = null;
            int captureBaseId = parameters.Get<int>(0);
            if (Bases.ContainsKey(captureBaseId) == false)
            {
                Debug.LogError("!Bases.ContainsKey: " + captureBaseId);
                return;
            }

            // The first message for a known base creates its indicator under the panel and
            // configures it with that base's description.
            if (Items.ContainsKey(captureBaseId) == false)
            {
                PSYParams param = new PSYParams(false).Add(Bases[captureBaseId]);

                item = (ItemBattleBaseIndicator)panel.AddChild(PSYItem.BattleBaseIndicator);
                item.typeBattleItem = typeBattleItem;
                item.Set(param);

                items.Add(captureBaseId, item);
            }

            item = items[captureBaseId];
            item.ProgressBar = parameters.Get<float>(0);

            // Progress at or above 0.99 counts as finished: 0.5 keeps the item open and 0.995
            // closes it. Open or Close and the relayout run only when the state actually changes.
            bool isOpened = item.ProgressBar < .99f;

            if (item.view.isOpened != isOpened)
            {
                if (isOpened)
                {
                    item.view.Open();
                }
                else
                {
                    item.view.Close();
                }
                RefreshPositions();
            }
        }

        private void RefreshPositions()
        {
            List<RectTransform> rectes = new List<RectTransform>();
            foreach (KeyValuePair<int, ItemBattleBaseIndicator> p in Items)
            {
                if (p.Value.view.isOpened)
                {
                    rectes.Add(p.Value.Rect);
                }
            }
            RectTransform r = null;
            for (int i = 0; i < rectes.Count; i++)
            {
                r = rectes[i];
                // Each open item's x comes from GetCenteredItemsPosition, using the open count,
                // the item's index in dictionary enumeration order, its own width and a gap of a
                // quarter of that width; a width of 136 gives a gap of 34.
                r.anchoredPosition = new Vector2(PSYTools.GetCenteredItemsPosition(rectes.Count, i, r.sizeDelta.x, r.sizeDelta.x * 0.25f), 0);
            }
        }
    }
}
