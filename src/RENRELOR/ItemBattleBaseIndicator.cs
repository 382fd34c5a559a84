/*
 * Places a base's marker on the battle minimap and shows its capture progress. The bar and flag
 * are coloured by ownership. For the base matching the local team, it plays alarm animations and
 * requests a sound while progress is low. Set must run first, because it caches the bar widget and
 * the indicator that positioning and the progress setter rely on.
 */
using PhotonHelper;
using UnityEngine;
using RENRELOR;

namespace RENRELOR
{
    public class ItemBattleBaseIndicator : ARController, IUIItemIndicatorMap
    {
        [SerializeField] Color allyColor = Color.green;
        [SerializeField] Color enemyColor = Color.red;
        public TypeBattle typeBattleItem;
        /// <summary>
        /// Stays -1 until Set reads the indicator's BaseID.
        /// </summary>
        private int _team = -1;

        private IBaseIndicator _indicator;
        
        public int Team
        {
            get { return _team; }
            set { _team = value; }
        }
        
        private float pxCoordsX;
        private float pxCoordsY;
        
        private PSYWidget bar_1;
        private PSYWidget bar_2;
        
        private bool isAlarmed;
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


                // The bar shows the remainder, so progress 0.1 fills it to 0.9.
                if (view != null && view.isOpened)
                    bar_1.Set(1f - _progressBar);

                if (Team != StaticContainer.GameManager.Team) return;

                // Below 0.15, a sound is requested on every assignment, but the alarm animation
                // starts only on the first crossing. Returning to 0.15 or above stops the cyclic
                // animations and plays the second animation once.
                bool IsEndAlarm = _progressBar < 0.15f;

                if (IsEndAlarm)
                {
                    PSYGUI.Event(PSYEvent.SoundRequestUI, sound.ToParam());
                    if (!isAlarmed)
                    {
                        isAlarmed = true;
                        view.PlayAnimation(PSYAnimationEvent.Custom1);
                    }
                }
                else
                {
                    if (isAlarmed)
                    {
                        isAlarmed = false;
                        view.StopCyclicAnimations();
                        view.PlayAnimation(PSYAnimationEvent.Custom2);
                    }
                }
            }
        }

        public IIndicator Indicator { get { return _indicator; } set { _indicator = (IBaseIndicator)value; ; } }



        public void Destroy()
        {
            view.Kill();
            
        }



        public void UpdateItemPosition()
        {
            // Uses the distances from the top-right map corner along world x and z, scaled and
            // negated so the marker sits left of and below that corner. Example: corner x 100,
            // base x 40 and scale 2 give -120.
            pxCoordsX = -1f * Mathf.Abs(WndBattleMiniMap.realMapCornerTR.transform.position.x - Indicator.Position.x) * WndBattleMiniMap.scaleKoefX;
            pxCoordsY = -1f * Mathf.Abs(WndBattleMiniMap.realMapCornerTR.transform.position.z - Indicator.Position.z) * WndBattleMiniMap.scaleKoefY;

            Rect.anchoredPosition = new Vector3(pxCoordsX, pxCoordsY, 0);
        }

        public override void Set(PSYParams param)
        {
            bar_1 = view.GetWidget("Bar1");
            _indicator = (IBaseIndicator)param.Get<IIndicator>(0);


            if (Indicator == null)
            {
                Debug.LogError("Какого-то х**я нет BaseIndicator у " + (!PhotonNetwork.isMasterClient ? " клиента!" : " мастера!"));
                return;
            }

            Team = _indicator.BaseID;

            // The bar takes the enemy colour for a base flagged IsMine, while the flag takes the
            // ally colour in the same case.
            bar_1.Set(_indicator.IsMine ? enemyColor : allyColor);
            view.SetWidget("Flag", !_indicator.IsMine ? enemyColor : allyColor);
        }

        protected override void OnSetup(PSYParams param)
        {
        }
    }
}
