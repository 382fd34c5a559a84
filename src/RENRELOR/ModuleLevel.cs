/*
 * Serializable data for one upgrade level of a module: the setting changes the level brings, its
 * upgrade price, its boost price and its upgrade time. The upgrade time defaults to a Clamper
 * built from 15.
 */
using UnityEngine;
using System;
using RENRELOR.UI;

namespace RENRELOR {
    [Serializable]
    public class ModuleLevel {

        [SerializeField]
        Settings parameters;

        [Header("Цена улучшения")]
        [SerializeField]
        CurrencyValue price = new CurrencyValue();

        [Header("Цена ускорения")]
        [SerializeField]
        CurrencyValue boostPrice = new CurrencyValue();

        [Header("Время доставки")]
        [SerializeField]
        Clamper upgradeTime = new Clamper(15f);


        #region Public
        /// <summary>
        /// Creates an empty Settings on first read when none was serialized, so callers never get
        /// null.
        /// </summary>
        public Settings Parameters {
            get {

                return parameters = parameters ?? new Settings();
            }
        }
        public CurrencyValue Price { get { return price; } }
        public CurrencyValue BoostPrice { get { return boostPrice; } }
        public Clamper UpgradeTime { get { return upgradeTime; } }

        #endregion

        /// <summary>
        /// Keeps a Clone of the given Settings rather than the instance passed in, so parameters
        /// must not be null. The prices and time are stored as given.
        /// </summary>
        public ModuleLevel(CurrencyValue price, CurrencyValue boostPrice, Clamper upgradeTime, Settings parameters) {
            this.price = price;
            this.boostPrice = boostPrice;
            this.upgradeTime = upgradeTime;
            this.parameters = parameters.Clone();
        }

    }
}
