/*
 * End-of-battle data for the results screen. The constructor stores the result, the players and
 * the normal and premium currency lists. Level, experience and place are read live from the
 * profile and player list services through ExtensionMethods.Instance on each access. The other
 * currency lists and Condition stay null until a caller assigns them.
 */
using System.Collections.Generic;

using UnityEngine;

namespace RENRELOR
{
    public class StatisticsSummary : IUIBattleResult
    {
        #region Constructors

        public StatisticsSummary(BattleResult battleResult, List<IUIPlayer> players, List<CurrencyValue> normalValues, List<CurrencyValue> premiumValues)
        {
            this.BattleResult = battleResult;
            this.NormalValues = normalValues;
            this.Players = players;
            this.PremiumValues = premiumValues;
        }

        #endregion

        #region Properties

        public BattleResult BattleResult
        {
            get;
            set;
        }

        public int Level
        {
            get { return ExtensionMethods.Instance<IProfile>(StaticType.Profile).LevelCalculator.Level; }
        }

        public Clamper Exp
        {
            get { return ExtensionMethods.Instance<IProfile>(StaticType.Profile).LevelCalculator.Clamper; }
        }

        public int PreviousExp
        {
            get 
            { 
                // Reading has a side effect: it returns the experience saved by the previous read
                // (0 if none), then saves the current one. With 120 stored and 150 current, the
                // first read gives 120 and an immediate second read gives 150.
                int value = PlayerPrefs.GetInt("Exp_Previous", 0);
                PlayerPrefs.SetInt("Exp_Previous", (int)ExtensionMethods.Instance<IProfile>(StaticType.Profile).LevelCalculator.Clamper.Current);
                return value; }
        }

        public int CurrentExp
        {
            get { return (int)ExtensionMethods.Instance<IProfile>(StaticType.Profile).LevelCalculator.Clamper.Current; }
        }

        public int[] ExpGrid
        {
            // Returns a new empty array on every read.
            get { return new int[0]; }
        }

        public List<CurrencyValue> NormalValues
        {
            get;
            set;
        }

        public List<CurrencyValue> SpendValues
        {
            get;
            set;
        }

        public List<CurrencyValue> AwardValues
        {
            get;
            set;
        }

        public List<CurrencyValue> ResultValues
        {
            get;
            set;
        }

        public List<CurrencyValue> PremiumValues
        {
            get;
            set;
        }

        public List<CurrencyValue> AwardPremiumValues
        {
            get;
            set;
        }

        public List<CurrencyValue> SpendPremiumValues
        {
            get;
            set;
        }

        public List<CurrencyValue> ResultPremiumValues
        {
            get;
            set;
        }

        public BattleResult Condition
        {
            get;
            set;
        }

        public int Place
        {
            // Reads the player list controller's Pedestal value.
            get { return ExtensionMethods.Instance<IPlayerListController>(StaticType.PlayerListController).Pedestal; }
        }

        public List<IUIPlayer> Players
        {
            get;
            set;
        }

        #endregion
    }
}
