/*
 * The player's ranks as the rank window shows them: for each rank its number, name and chevron, the
 * award for reaching it and its daily award.
 */
using UnityEngine;

namespace RENRELOR
{
    public class RankInfo : IUIRankInfo
    {
        public RankInfo(int id, string name, Sprite sprite, CurrencyValue[] awards, CurrencyValue[] daily)
        {
            ID = id;
            Name = name;
            Sprite = sprite;
            Awards = awards;
            Daily = daily;
            Exp = new Clamper();
            Status = Status.Unlocked;
        }

        public int ID { get; private set; }

        public string Name { get; private set; }

        public Sprite Sprite { get; private set; }

        public Status Status { get; private set; }

        public CurrencyValue[] Awards { get; private set; }

        public CurrencyValue[] Daily { get; private set; }

        public Clamper Exp { get; private set; }
    }

    public class RanksInfo : IUIRanksInfo
    {
        public RanksInfo(IUIRankInfo[] items)
        {
            Items = items;
        }

        public IUIRankInfo[] Items { get; private set; }
    }
}
