/*
 * Supplies one player's statistics card: name, status flags, rating, and two lists of stat items
 * passed to the constructor. For the local player (Me), Rank comes from the profile's level
 * calculator instead of Rating. RankStr and Time return fixed field values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class PersonalStatistics : IUIStatistics
    {
        public bool IsFriend { get; set; }
        public bool IsOnline { get; set; }
        public string Name { get; set; }

        public Sprite Sprite { get; set; }
        public int Rank => Me ? StaticType.Profile.Instance<IProfile>().LevelCalculator.Level : Rating;
        public int Time => time;
        /// <summary>
        /// Reads the profile's clamper for every instance, whether or not Me is set.
        /// </summary>
        public Clamper Exp => StaticType.Profile.Instance<IProfile>().LevelCalculator.Clamper;
        public int Rating { get; set; }

        public string RankStr => rankName;
        public bool Me { get; set; }
        /// <summary>
        /// Caps at 35: a rating of 50 gives 35, and a rating of 20 gives 20.
        /// </summary>
        public int Chevron => Rating > 35 ? 35 : Rating;
        public List<IUIStatItem> StatisticItemsTop => statisticItemsTop;
        public List<IUIStatItem> StatisticItemsLines => statisticItemsLines;

        private List<IUIStatItem> statisticItemsTop;
        private List<IUIStatItem> statisticItemsLines;


        private string rankName = "Rank_Name";
        private int time = 186;
        private Clamper expa = Clamper.Zero;

        public PersonalStatistics(List<IUIStatItem> statisticItemsTop, List<IUIStatItem> statisticItemsLines, bool me,
            int level, bool isFriend, string name, bool isOnline)
        {
            this.statisticItemsTop = statisticItemsTop;
            this.statisticItemsLines = statisticItemsLines;
            Me = me;
            // The level argument is stored as Rating.
            Rating = level;
            IsFriend = isFriend;
            Name = name;
            IsOnline = isOnline;
        }
    }
}
