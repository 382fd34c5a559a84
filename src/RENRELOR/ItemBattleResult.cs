/*
 * A result item controller whose setup and UpdateUI do nothing; it only holds a public, serialized
 * list of colors.
 */
using System.Collections.Generic;
using UnityEngine;
using RENRELOR;
using PSY;

namespace RENRELOR
{
    public class ItemBattleResult : ARController
    {
        public List<Color> colors = new List<Color>();

        protected override void OnSetup(PSYParams param)
        {

        }

        /// <summary>
        /// Обновление UI
        /// </summary>
        public void UpdateUI()
        {

        }
    }
}
