/*
 * The player's ranks as the rank window shows them: for each rank its number, name and chevron, the
 * award for reaching it and its daily award, and the player's experience towards the experience at which it starts
 * (reached when the two are equal).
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
            ILevelCalculator levels = StaticType.Profile.Instance<IProfile>().LevelCalculator;
            float start = 0f;
            for (int level = 0; level <= id; level++)
            {
                start += levels.GetExpFromLevel(level).Max;
            }
            Exp = new Clamper(0f, Mathf.Min(levels.Expa, start), start);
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
