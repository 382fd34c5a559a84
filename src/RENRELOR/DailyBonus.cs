/*
 * The daily login awards. A day comes from the data as {"id", "name", "description", "time",
 * "reward": {"currency", "value"}}; time is how long its award lasts, in seconds (0: for good).
 * SetIndex marks the days before the index completed and the day at it current.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class DailyBonus : IUIDailyBonus
    {
        public DailyBonus(Dictionary<string, object> data)
        {
            ID = data.ExtractOrDefault("id", 0);
            Name = data.ExtractOrDefault("name", string.Empty);
            Description = data.ExtractOrDefault("description", string.Empty);
            Time = data.ExtractOrDefault("time", 0);
            Dictionary<string, object> reward = data.ExtractOrDefault<Dictionary<string, object>>("reward");
            Currency = reward != null ? reward.GetPrice() : new CurrencyValue();
            UIParameters = new List<IUIParameter>();
        }

        public int ID { get; private set; }

        public string Name { get; private set; }

        public Sprite Sprite
        {
            get { return ARGUETools.LoadSprite("Money", "Money_" + Currency.Type, true); }
        }

        public Status Status
        {
            get { return Completed ? Status.Completed : Status.Unlocked; }
        }

        public bool Completed { get; set; }

        public bool Current { get; set; }

        public int Time { get; private set; }

        public List<IUIParameter> UIParameters { get; private set; }

        public CurrencyValue Currency { get; private set; }

        public string Description { get; private set; }
    }

    public class DailyAwards : IUIDailyAwards
    {
        public DailyAwards(IUIDailyBonus[] days)
        {
            Days = new List<IUIDailyBonus>(days ?? new IUIDailyBonus[0]);
        }

        public bool Obtained { get; set; }

        public List<IUIDailyBonus> Days { get; private set; }

        public void SetIndex(int index)
        {
            for (int i = 0; i < Days.Count; i++)
            {
                Days[i].Completed = i < index;
                Days[i].Current = i == index;
            }
        }
    }
}
