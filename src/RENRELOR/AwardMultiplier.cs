/*
 * Holds base and bonus multipliers for silver, experience and gold, all seeded at 1, and scales an
 * award by both in turn.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class AwardMultiplier
    {
        [Header("Коэффициенты бабла/опыта")]
        public Currency ratios;

        [Header("Бонусные коэффициенты бабла/опыта")]
        public Currency bonusRatios;

        public AwardMultiplier()
        {
            ratios = new Currency();
            bonusRatios = new Currency();
            ratios.Add(CurrencyType.Silver, 1);
            ratios.Add(CurrencyType.Exp, 1);
            ratios.Add(CurrencyType.Gold, 1);

            bonusRatios.Add(CurrencyType.Silver, 1);
            bonusRatios.Add(CurrencyType.Exp, 1);
            bonusRatios.Add(CurrencyType.Gold, 1);
        }

        /// <summary>
        /// Multiplies by the base ratio, then by the bonus ratio. For example, 100 with ratio 1.5
        /// and bonus 2 gives 300. Only the three types added in the constructor are seeded here.
        /// </summary>
        public float CalculateAward(float val, CurrencyType type)
        {
            val *= ratios[type].Amount;
            val *= bonusRatios[type].Amount;

            return val;
        }
    }
}
