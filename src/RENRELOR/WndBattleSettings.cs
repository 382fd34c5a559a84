/*
 * Shows the battle countdown as mm:ss from BattleController.TimeRemaining. It formats the text
 * only when the value changes, and only once the battle tutorial is completed. Closing the view
 * stops updates until Init, which UnitBattleGot also triggers, clears the flag again.
 */
using System;
using RENRELOR;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
    /// <summary>
    /// This class manages the timer update. CalcTimeRemaining method calculates minutes and seconds based on time remaining.
    /// </summary>
    public class WndBattleSettings : ARController
    {
        public Text timer; //Text gameobject for timer
        [SerializeField]
        private Text ourTeamCountLabels;
        [SerializeField]
        private Text enemyTeamCountLabels;

        private int prevTimeRemaining; //local variable for timer change detection 

        public string Timer
        {
            get { return timer.text; }
            set { timer.text = value; }
        }

        /// <summary>
        /// Shared statics; a negative TimeRemaining leaves the last minutes and seconds on screen.
        /// </summary>
        private static int minutes;
        private static int seconds;
        private bool signalOnViewClose;

        protected override void OnViewClose()
        {
            signalOnViewClose = true;
        }

        /// <summary>
        /// Checks timeRemaining variable change (in BattleController instance) to cut down CalcTimeRemaining call.
        /// </summary>
        private void Update()
        {
            if (signalOnViewClose)
                return;
            
            // Checked every frame, so finishing the tutorial starts the timer without a new Init.
            if (StaticContainer.Profile.BattleTutorialCompleted == false)
                return;

            if (BattleController.TimeRemaining != prevTimeRemaining)
            {
                Timer = CalcTimeRemaining();
            }
            prevTimeRemaining = BattleController.TimeRemaining;
        }

        /// <summary>
        /// Update timer.
        /// </summary>
        private static string CalcTimeRemaining()
        {
            if (BattleController.TimeRemaining >= 0)
            {
                // For 61 seconds this yields 1 and 1, formatted as 01:01.
                minutes = BattleController.TimeRemaining / 60;
                seconds = BattleController.TimeRemaining - minutes * 60;
            }

            return String.Format("{0:00}:{1:00}", minutes, seconds);
        }    

        protected override void Init()
        {
            signalOnViewClose = false;
        }

        public override void PSYEventHandler(PSYEvent e, PSYParams param)
        {
            switch (e)
            {
                case PSYEvent.UnitBattleGot:
                    Init();
                    break;
            }
        }
    }
}
