/*
 * Shows the local player's unit on the minimap: its position, plus the rotation of the hull icon
 * and of the turret's visible-area icon. OnSetup stores the indicator only when the first bool is
 * true. UpdateItemPosition must then be called repeatedly to follow the unit.
 */
using UnityEngine;

using RENRELOR;
using PSY;

namespace RENRELOR
{
    /// <summary>
    /// Индикация.
    /// </summary>
    public class ItemBattleMapIndicatorMineUnit : ARController, IUIItemIndicatorMap
    {
        /// <summary>
        /// Класс индикации.
        /// </summary>
        private IIndicator _indicator;

        /// <summary>
        /// RectTransform юнита
        /// </summary>
        [SerializeField]
        private RectTransform rectUnitTransform;
        /// <summary>
        /// RectTransform видимой области башни
        /// </summary>
        [SerializeField]
        private RectTransform rectVisibleTransform;



        /// <summary>
        /// Предмет от игрока.
        /// </summary>
        private int team;

        /// <summary>
        /// Скрыть прогноз выстрела.
        /// </summary>
        private bool isHide;

        private float pxCoordsX = 0;
        private float pxCoordsY = 0;

        private Vector3 targetlocalForward;
        private Vector3 targetlocalForwardBody;
        private float angle;

        /// <summary>
        /// Unlike the other minimap markers, this setter does no cast and accepts any IIndicator.
        /// </summary>
        public IIndicator Indicator
        {
            get
            {
                return _indicator;
            }
            set
            {
                _indicator = value;
            }
        }

        public float ProgressBar { get; set; }

        /// <summary>
        /// Уничтожение
        /// </summary>
        public void Destroy()
        {
            view.Kill();
        }

        /// <summary>
        /// Обновление позиции иконки на миникарте
        /// </summary>
        public void UpdateItemPosition()
        {
            // Position comes from the indicator, but both rotations below are read from the battle
            // controller's CurrentUnit.
            pxCoordsX = -Mathf.Abs(WndBattleMiniMap.realMapCornerTR.transform.position.x - Indicator.Position.x) * WndBattleMiniMap.scaleKoefX;
            pxCoordsY = -Mathf.Abs(WndBattleMiniMap.realMapCornerTR.transform.position.z - Indicator.Position.z) * WndBattleMiniMap.scaleKoefY;
            Rect.anchoredPosition = new Vector3(pxCoordsX, pxCoordsY, 0);

            // World yaw is turned into a UI Z rotation with the sign flipped, since UI Z rotation
            // runs counterclockwise while yaw seen from above runs clockwise. For example, a hull
            // yaw of 90 gives a Z angle of -90. The turret uses its own yaw, so it can point away
            // from the hull.
            Vector3 nold = new Vector3(0, 0, -StaticContainer.BattleController.CurrentUnit.Body.eulerAngles.y);
            Vector3 nold2 = new Vector3(0, 0, -StaticContainer.BattleController.CurrentUnit.TurretController.Turret.eulerAngles.y);
            rectUnitTransform.localEulerAngles = nold;
            rectVisibleTransform.localEulerAngles = nold2;
        }

        /// <summary>
        /// Инициализация предмета
        /// </summary>
        /// <param name="param"></param>
        protected override void OnSetup(PSYParams param)
        {
            bool classIndicator = param.Get<bool>(0);
            // With the bool false nothing is stored, so UpdateItemPosition relies on an indicator
            // set earlier or through the Indicator property.
            if (classIndicator)
            {
                _indicator = param.Get<IUnitIndicator>(0);
            }
        }
    }
}
