/*
 * Shows a shared target marker on the minimap. OnSetup stores the indicator, moves the marker
 * above its siblings, plays the Custom1 animation and positions it. UpdateItemPosition uses the
 * same negated, scaled corner distance as the other minimap markers.
 */
using PSY;
using UnityEngine;
using RENRELOR;

namespace RENRELOR
{
    public class ItemBattleMapIndicatorCommonTarget : ARController, IUIItemIndicatorMap
    {
        private IIndicator indicator;

        public IIndicator Indicator
        {
            get
            {
                return indicator;
            }
            set
            {
                // The setter casts to IUnitIndicator and throws for other indicator types, while
                // OnSetup assigns any IIndicator directly.
                indicator = (IUnitIndicator)value;
            }
        }

        public float ProgressBar { get; set; }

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
            indicator = param.Get<IIndicator>(0);

            transform.SetAsLastSibling();
            view.PlayAnimation(PSYAnimationEvent.Custom1);
            UpdateItemPosition();
        }
    }
}
