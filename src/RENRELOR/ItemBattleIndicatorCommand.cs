/*
 * Shows one team-roster marker as a tank-class icon, chosen by unit class and by ally or enemy,
 * then tinted in the ally or enemy color. OnSetup takes either a unit indicator (first bool true)
 * or a state (false). Without an indicator, or in the destroyed state, the existing icon is only
 * faded. UpdateItemPosition does nothing, so position updates never move this marker.
 */
using UnityEngine;

using PSY;
using RENRELOR;

namespace RENRELOR
{
    public class ItemBattleIndicatorCommand : ARController, IUIItemIndicatorMap
    {
        /// <summary>
        /// Класс обьекта для галочки команды.
        /// </summary>
        private IUnitIndicator unitIndicator;


        /// <summary>
        /// Патч к атласу с иконками
        /// </summary>
        [SerializeField]
        private string patchSprites;

        /// <summary>
        /// Наименование спрайта по качеству прокачки.
        /// </summary>
        [SerializeField]
        private string nameTankOurLT;
        [SerializeField]
        private string nameTankOurCT;
        [SerializeField]
        private string nameTankOurTT;

        /// <summary>
        /// Наименование спрайта по качеству прокачки.
        /// </summary>
        [SerializeField]
        private string nameTankOtherLT;
        [SerializeField]
        private string nameTankOtherCT;
        [SerializeField]
        private string nameTankOtherTT;

        /// <summary>
        /// Уничтожен
        /// </summary>
        private bool destroyed;

        /// <summary>
        /// Состояние.
        /// </summary>
        private StateUnitIndicator stateUnitIndicator;


        /// <summary>
        /// True only when setup passed the UnitDestroy state.
        /// </summary>
        public bool Destroyed
        {
            get
            {
                return stateUnitIndicator == StateUnitIndicator.UnitDestroy;
            }
        }

        /// <summary>
        /// Цвет группы предмета
        /// </summary>
        [SerializeField]
        private Color enemyColor = Color.red;

        [SerializeField]
        private Color allyColor = Color.green;

        /// <summary>
        /// Номер предмета в лайоуте предмета - для быстрого питча контроллеров.
        /// </summary>
        [SerializeField]
        private int numberElement = -1;

        /// <summary>
        /// The setter's cast throws for indicators that are not IUnitIndicator.
        /// </summary>
        public IIndicator Indicator { get { return unitIndicator; } set { unitIndicator = (IUnitIndicator)value; } }

        public float ProgressBar { get; set; }

        /// <summary>
        /// Уничтожение
        /// </summary>
        public void Destroy()
        {
            view.Kill();
        }

        public void UpdateItemPosition()
        {

        }

        /// <summary>
        /// Инициализация предмета
        /// </summary>
        /// <param name="param"></param>
        protected override void OnSetup(PSYParams param)
        {        
            bool classIndicator = param.Get<bool>(0);
            // The true path resets the state to None. The false path keeps unitIndicator from any
            // earlier setup, so with a non-destroy state the icon is rebuilt from that older
            // indicator.
            if (classIndicator)
            {
                unitIndicator = param.Get<IUnitIndicator>(0); 
                stateUnitIndicator = StateUnitIndicator.None;
            }
            else { stateUnitIndicator = param.Get<StateUnitIndicator>(0); }

            if (unitIndicator != null && stateUnitIndicator != StateUnitIndicator.UnitDestroy)
            {
                // A class outside these three cases loads no sprite but still gets the tint below.
                switch (unitIndicator.Class)
                {
                    case UnitClass.Light:
                        view.SetWidget("ImageTypeTank", ARGUETools.LoadSprite(patchSprites, unitIndicator.IsAlly ? nameTankOurLT : nameTankOtherLT));
                        break;

                    case UnitClass.Medium:
                        view.SetWidget("ImageTypeTank", ARGUETools.LoadSprite(patchSprites, unitIndicator.IsAlly ? nameTankOurCT : nameTankOtherCT));
                        break;

                    case UnitClass.Heavy:
                        view.SetWidget("ImageTypeTank", ARGUETools.LoadSprite(patchSprites, unitIndicator.IsAlly ? nameTankOurTT : nameTankOtherTT));
                        break;
                }
            }
            else
            {
                // Keeps the icon's current RGB and sets its alpha to 0.3, then returns before the
                // ally/enemy tint, which would otherwise replace the faded color.
                Color fadedColor = view.GetWidget("ImageTypeTank").color;
                fadedColor.a = 0.3f;
                view.SetWidget("ImageTypeTank", fadedColor);
                return;
            }


            // Reached only with a live indicator. It runs after the sprite is set, so the tint
            // applies to the new image.
            view.SetWidget("ImageTypeTank", unitIndicator.IsAlly ? allyColor : enemyColor);
        }
    }
}
