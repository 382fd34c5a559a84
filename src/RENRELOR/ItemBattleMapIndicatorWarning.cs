using UnityEngine;
using PSY;
using RENRELOR;

namespace RENRELOR
{
    public class ItemBattleMapIndicatorWarning : ARController
    {
        /// <summary>
        /// Уничтожение
        /// </summary>
        public void Destroy()
        {
            view.Kill();
        }

        /// <summary>
        /// Инициализация предмета
        /// </summary>
        /// <param name="param"></param>
        protected override void OnSetup(PSYParams param)
        {

        }
    }
}
