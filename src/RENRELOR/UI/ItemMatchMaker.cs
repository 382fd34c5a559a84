/*
 * Shows a count string in a Text label, next to a unit class set in the inspector.
 */
using RENRELOR.NET;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR.UI
{
    public class ItemMatchMaker : ItemUI
    {
        [SerializeField]
        UnitClass tankClass;
        [SerializeField]
        Text value;

        public void Set(string count)
        {
            value.text = count;
        }
    }
}
