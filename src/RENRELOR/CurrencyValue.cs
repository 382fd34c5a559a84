/*
 * An amount of one currency: a price, an award or a balance. Type is the game's currency; a price
 * in real money (a bank offer) also carries StringCurrency, the shop's currency code ("USD"), which
 * is shown as text; without one, StringCurrency is the game currency's name ("Gold", as its icon
 * Money_Gold is named). Multiply and ChangeAmount change this value; value * factor gives a new one.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class CurrencyValue
    {
        [SerializeField]
        private CurrencyType type;
        [SerializeField]
        private float amount;
        [SerializeField]
        private string stringCurrency = string.Empty;

        public CurrencyValue()
        {
        }

        public CurrencyValue(CurrencyType type, float amount)
        {
            this.type = type;
            this.amount = amount;
        }

        public CurrencyValue(CurrencyType type, double amount) : this(type, (float)amount)
        {
        }

        public CurrencyType Type
        {
            get { return type; }
            set { type = value; }
        }

        public float Amount
        {
            get { return amount; }
            set { amount = value; }
        }

        public string StringCurrency
        {
            get { return string.IsNullOrEmpty(stringCurrency) ? type.ToString() : stringCurrency; }
            set { stringCurrency = value; }
        }

        public void SetAmount(float value)
        {
            amount = value;
        }

        public void ChangeAmount(float delta)
        {
            amount += delta;
        }

        public void Multiply(float factor)
        {
            amount *= factor;
        }

        public CurrencyValue Clone()
        {
            return new CurrencyValue(type, amount) { stringCurrency = stringCurrency };
        }

        public static CurrencyValue operator *(CurrencyValue value, float factor)
        {
            CurrencyValue result = value.Clone();
            result.Multiply(factor);
            return result;
        }

        public override string ToString()
        {
            return amount + " " + (string.IsNullOrEmpty(stringCurrency) ? type.ToString() : stringCurrency);
        }
    }
}
