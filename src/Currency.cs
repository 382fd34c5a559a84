/*
 * Amounts of several currencies together: a unit's price in silver, gold and experience, a balance,
 * a reward, award ratios. this[type] is the amount of that currency (created at 0 when asked for).
 */
using System;
using System.Collections.Generic;
using RENRELOR;
using UnityEngine;

[Serializable]
public class Currency
{
    [SerializeField]
    private List<CurrencyValue> values = new List<CurrencyValue>();

    public CurrencyValue this[CurrencyType type]
    {
        get
        {
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i].Type == type)
                {
                    return values[i];
                }
            }
            CurrencyValue value = new CurrencyValue(type, 0);
            values.Add(value);
            return value;
        }
        set
        {
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i].Type == type)
                {
                    values[i] = value;
                    return;
                }
            }
            values.Add(value);
        }
    }

    public int Silver
    {
        get { return (int)this[CurrencyType.Silver].Amount; }
        set { this[CurrencyType.Silver].Amount = value; }
    }

    public int Gold
    {
        get { return (int)this[CurrencyType.Gold].Amount; }
        set { this[CurrencyType.Gold].Amount = value; }
    }

    public int Expa
    {
        get { return (int)this[CurrencyType.Exp].Amount; }
        set { this[CurrencyType.Exp].Amount = value; }
    }

    /// <summary>Adds the amount to that currency.</summary>
    public void Add(CurrencyType type, int amount)
    {
        this[type].ChangeAmount(amount);
    }

    public void Clear()
    {
        values.Clear();
    }

    /// <summary>True when there is at least the price's amount of its currency.</summary>
    public bool Enough(CurrencyValue price)
    {
        return this[price.Type].Amount >= price.Amount;
    }
}
