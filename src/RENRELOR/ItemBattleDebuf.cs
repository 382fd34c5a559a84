using System.Collections;
using UnityEngine;
using PSY;
using RENRELOR;

namespace RENRELOR
{
    public class ItemBattleDebuf : ARController
    {
        private IUIDeBuff deBuff;
        public IUIDeBuff Debuff { get { return deBuff; } }

        public Sprite emptySprite;

        /// <summary>
        /// Патч к атласу с иконками
        /// </summary>
        [SerializeField]
        private string patchSprites;

        // Таймер обратного отсчета.
        private int timer;

        protected override void OnSetup(PSYParams param)
        {
            deBuff = param.Get<IUIDeBuff>(0);
            timer = (int)deBuff.Time;
            bool isEmptyDebuf = param.Get<bool>(0);
            if (isEmptyDebuf) { return; }
            view.SetWidget("Image", ARGUETools.LoadSprite(patchSprites, deBuff.NameIcon));
           
            StartCoroutine(LifeTime());
        }

        /// <summary>
        /// Соответственно вывод абстрактной иконки в таймлайне. В случае успешного завершения/уничтожения работник с UIDebuffFrame уничтожает экземпляр виджета.
        /// </summary>
        /// <returns></returns>
        IEnumerator LifeTime()
        {
            while (timer > 0)
            {
                view.SetWidget("Text", PSYTools.GetTimeString(timer, 1, hideHour:true));
                yield return new WaitForSeconds(1);
                timer--;
            }
            view.SetWidget("Text", string.Empty);
        }
    }
}
