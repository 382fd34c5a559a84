/*
 * The player's rank from the experience earned. Ranks run from 1 to 35; rank n starts at the n-th
 * entry of the experience table (the first is 0). GetExpFromLevel(n) is the experience rank n takes
 * up to the next one (0 for n = 0 and for the last rank), so adding it up for 0..n gives where rank
 * n + 1 starts.
 */
using UnityEngine;

namespace RENRELOR
{
    public class LevelCalculator : ILevelCalculator
    {
        public const int MaxLevel = 35;

        private readonly int[] levels;
        private int expa;

        /// <param name="levelsExperience">The experience at which each rank starts, from rank 1; when
        /// empty, rank n starts at 250 * (n - 1) * n.</param>
        public LevelCalculator(int[] levelsExperience)
        {
            if (levelsExperience != null && levelsExperience.Length > 0)
            {
                levels = levelsExperience;
                return;
            }
            levels = new int[MaxLevel];
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i] = 250 * i * (i + 1);
            }
        }

        public int Expa
        {
            get { return expa; }
        }

        public int Level
        {
            get { return GetLevelFromExpa(expa); }
        }

        /// <summary>
        /// The experience now, between the start of the rank and the start of the next.
        /// </summary>
        public Clamper Clamper
        {
            get
            {
                int level = Level;
                float min = levels[level - 1];
                float max = level < levels.Length ? levels[level] : min;
                return new Clamper(min, expa, max);
            }
        }

        public void SetExperience(int expa)
        {
            this.expa = Mathf.Max(0, expa);
        }

        public int GetLevelFromExpa(int expa)
        {
            int level = 1;
            while (level < levels.Length && expa >= levels[level])
            {
                level++;
            }
            return level;
        }

        public Clamper GetExpFromLevel(int level)
        {
            if (level < 1 || level >= levels.Length)
            {
                return new Clamper(0f, 0f, 0f);
            }
            float size = levels[level] - levels[level - 1];
            return new Clamper(0f, size, size);
        }
    }
}
