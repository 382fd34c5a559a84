/*
 * Holds one crew level: the stat totals it grants, the manual upgrade price, the boost price, the
 * experience needed, and the training time in seconds.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class CrewLevelInfo
    {
        /// <summary>
        /// Creates every field, so a new entry never holds null prices or parameters.
        /// </summary>
        public CrewLevelInfo()
        {
            price = new CurrencyValue();
            boostPrice = new CurrencyValue();
            levelsExpa = new CurrencyValue();
            dependentParameters = new Settings();
        }

        /// <summary>
        /// Running totals for this level, not increments; Crew subtracts adjacent levels to get
        /// per-level changes.
        /// </summary>
        [Space()]
        [SerializeField] 
        private Settings dependentParameters;
        
        [Header("Цена ручной прокачки")]
        public CurrencyValue price;
        [Header("Цена ускорения ручной прокачки")]
        public CurrencyValue boostPrice;
        [Header("Необходимый опыт")]
        public CurrencyValue levelsExpa;
        [Header("Необходимый опыт")]
        public int trainingTime;

        public Settings DependentParameters
        {
            get { return dependentParameters; }
        }
    }
}
