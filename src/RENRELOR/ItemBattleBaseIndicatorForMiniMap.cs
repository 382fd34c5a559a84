/*
 * Shows a capturable base on the minimap, placed from the indicator's world position, with a bar
 * for capture progress. OnSetup reads the indicator and takes the team from its base ID. It then
 * positions the icon, fills the bar and colors the bar and flag against the local team.
 * UpdateItemPosition and UpdateProgressUI are then called from outside to refresh the icon.
 */
using PSY;
using UnityEngine;
using RENRELOR;

namespace RENRELOR
{
    /// <summary>
    /// Обьекты индикации на миникарте
    /// </summary>
    public class ItemBattleBaseIndicatorForMiniMap : ARController, IUIItemIndicatorMap
    {

        private int _team = -1;

        public int Team { get { return _team; } set { _team = value; } }

        /// <summary>
        /// Тип обьекта от него и зависит состояние виджета.
        /// </summary>
        public TypeBattle typeBattleItem;

        /// <summary>
        /// Прогресс захвата базы. Если 1 База принадлежит игроку. 0 врагу на текущей команде.
        /// </summary>
        private float _progressBar;
        public float ProgressBar
        {
            get
            {
                return _progressBar;
            }
            set
            {
                _progressBar = value;
                if (view != null && view.isEnabled)
                {
                    // The bar is drawn inverted: progress 0.25 fills it to 0.75. While the view is
                    // missing or disabled, the value is stored but not drawn until the next set.
                    view.SetWidget("Bar1", 1 - _progressBar, false);
                }
            }
        }

        /// <summary>
        /// Цвет группы предмета
        /// </summary>
        [SerializeField]
        private Color allyColor = Color.green;


        [SerializeField]
        private Color enemyColor = Color.red;

        private IBaseIndicator indicator;
        public IIndicator Indicator
        {
            get
            {
                return indicator;
            }
            set
            {
                // The cast throws if given an indicator that is not an IBaseIndicator.
                indicator = (IBaseIndicator)value;
            }
        }

        private float pxCoordsX = 0;
        private float pxCoordsY = 0;



        /// <summary>
        /// Уничтожение
        /// </summary>
        public void Destroy()
        {
            view.Kill();
        }

        public void UpdateItemPosition()
        {
            // The offset from the map's top-right corner is the absolute world distance on X (Z
            // for the UI Y) times the minimap scale, negated so the icon sits left of and below
            // the anchor. For example, a distance of 40 with scale 2 gives -80. Because of Abs,
            // points on either side of the corner map to the same offset.
            pxCoordsX = -Mathf.Abs(WndBattleMiniMap.realMapCornerTR.transform.position.x - Indicator.Position.x) * WndBattleMiniMap.scaleKoefX;
            pxCoordsY = -Mathf.Abs(WndBattleMiniMap.realMapCornerTR.transform.position.z - Indicator.Position.z) * WndBattleMiniMap.scaleKoefY;
            Rect.anchoredPosition = new Vector3(pxCoordsX, pxCoordsY, 0);
        }

        public void UpdateProgressUI()
        {
            ProgressBar = indicator.BalanceCapturing;
        }

        /// <summary>
        /// Инициализация предмета
        /// </summary>
        /// <param name="param"></param>
        protected override void OnSetup(PSYParams param)
        {
            indicator = (IBaseIndicator)param.Get<IIndicator>(0);
            Team = indicator.BaseID;
            UpdateItemPosition();
            ProgressBar = 1;
            // Bar and flag use opposite choices: for a team other than the local one, the bar gets
            // allyColor and the flag gets enemyColor.
            view.SetWidget("Bar1", Team != StaticContainer.GameManager.Team ? allyColor : enemyColor);
            view.SetWidget("Flag", Team != StaticContainer.GameManager.Team ? enemyColor : allyColor);
        }
    }
}
