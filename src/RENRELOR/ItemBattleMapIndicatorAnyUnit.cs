/*
 * Marks another unit on the minimap with a class icon and an ally or enemy tint, placed from the
 * unit's world position. OnSetup either stores a unit indicator (first bool true) or, for the
 * UnitSendMessageForChat state, brings the marker to the front and plays the Custom3 animation.
 * Enemy markers also request a UI sound and play Custom3 on setup. UpdateItemPosition is called
 * from outside to move the marker.
 */
using UnityEngine;
using RENRELOR;

using PSY;

namespace RENRELOR
{
    /// <summary>
    /// Индикация.
    /// </summary>
    public class ItemBattleMapIndicatorAnyUnit : ARController, IUIItemIndicatorMap
    {
        /// <summary>
        /// Класс индикации.
        /// </summary>
        private IUnitIndicator indicator;

        /// <summary>
        /// Патч к атласу с иконками
        /// </summary>
        [SerializeField]
        private string patchSprites;

        /// <summary>
        /// There is one sprite name per class with no ally variant, so allies and enemies share
        /// these icons and differ only by tint.
        /// </summary>
        [SerializeField]
        private string nameTankOtherLT = "none";
        [SerializeField]
        private string nameTankOtherCT = "none";
        [SerializeField]
        private string nameTankOtherTT = "none";
        /// <summary>
        /// Предмет от другой команды.
        /// </summary>
        private int team;

        /// <summary>
        /// Скрыть прогноз выстрела.
        /// </summary>
        private bool isHide;

        private float pxCoordsX = 0;
        private float pxCoordsY = 0;


        /// <summary>
        /// The setter's cast throws for indicators that are not IUnitIndicator.
        /// </summary>
        public IIndicator Indicator { get { return indicator; } set { indicator = (IUnitIndicator)value; } }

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
            // Uses the same corner-relative placement as the other minimap markers: the absolute
            // world distance from the top-right corner times the scale, negated.
            pxCoordsX = -Mathf.Abs(WndBattleMiniMap.realMapCornerTR.transform.position.x - Indicator.Position.x) * WndBattleMiniMap.scaleKoefX;
            pxCoordsY = -Mathf.Abs(WndBattleMiniMap.realMapCornerTR.transform.position.z - Indicator.Position.z) * WndBattleMiniMap.scaleKoefY;
            Rect.anchoredPosition = new Vector3(pxCoordsX, pxCoordsY, 0);
        }

        /// <summary>
        /// Инициализация предмета
        /// </summary>
        /// <param name="param"></param>
        protected override void OnSetup(PSYParams param)
        {
            bool classIndicator = param.Get<bool>(0);
            if (classIndicator)
            {
                indicator = param.Get<IUnitIndicator>(0);
            }
            else if (param.Get<StateUnitIndicator>(0) == StateUnitIndicator.UnitSendMessageForChat)
            {
                // Moving the marker to the last sibling draws it on top of the other markers under
                // the same parent.
                transform.SetAsLastSibling();
                view.PlayAnimation(PSYAnimationEvent.Custom3);
                return;
            }

            switch (indicator.Class)
            {
                case UnitClass.Light:
                    view.SetWidget("ImageTypeTank", ARGUETools.LoadSprite(patchSprites, nameTankOtherLT));
                    break;

                case UnitClass.Medium:
                    view.SetWidget("ImageTypeTank", ARGUETools.LoadSprite(patchSprites, nameTankOtherCT));
                    break;

                case UnitClass.Heavy:
                    view.SetWidget("ImageTypeTank", ARGUETools.LoadSprite(patchSprites, nameTankOtherTT));
                    break;
            }

            // The tint uses fixed red and green, not serialized colors.
            view.SetWidget("ImageTypeTank", indicator.IsAlly == false ? Color.red : Color.green);
            if (!indicator.IsAlly)
            {
                // sound is a member of the base controller.
                PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(sound));
                view.PlayAnimation(PSYAnimationEvent.Custom3);
            }
        }
    }
}
