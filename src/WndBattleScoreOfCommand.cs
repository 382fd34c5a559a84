/*
 * Keeps the battle header up to date: an mm:ss countdown read from BattleController.TimeRemaining,
 * plus the two team scores pushed in by ScoreUpdate events. Update reformats the timer only when
 * the remaining seconds change. Init also runs again when a battle unit arrives; it resets the
 * scores and keeps the timer off until the battle tutorial is completed.
 */
using System;
using RENRELOR;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class manages the timer and team score update. CalcTimeRemaining method calculates minutes and seconds based on time remaining.
/// </summary>
public class WndBattleScoreOfCommand : ARController
{
    public Text timer; //Text gameobject for timer
    [SerializeField]
    private Text ourTeamCountLabels;
    [SerializeField]
    private Text enemyTeamCountLabels;
    [SerializeField]
    private RectTransform backRect;

    private int prevTimeRemaining; //local variable for timer change detection 

    public string Timer
    {
        get { return timer.text; }
        set { timer.text = value; }
    }

    /// <summary>
    /// Static, so all instances share them. When TimeRemaining is negative, CalcTimeRemaining keeps
    /// the previous values and the timer text stays frozen.
    /// </summary>
    private static int minutes;
    private static int seconds;
    private bool signalOnViewClose;
    private bool timerActive = true;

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

        if (timerActive)
        {
            if (BattleController.TimeRemaining != prevTimeRemaining)            
                Timer = CalcTimeRemaining();
            prevTimeRemaining = BattleController.TimeRemaining;
        }
    }

    /// <summary>
    /// Update timer.
    /// </summary>
    private static string CalcTimeRemaining()
    {
        if (BattleController.TimeRemaining >= 0)
        {
            // Splits the time into whole minutes and the remaining seconds: 125 becomes 2 and 5,
            // shown as 02:05.
            minutes = BattleController.TimeRemaining / 60;
            seconds = BattleController.TimeRemaining - minutes * 60;
        }

        return String.Format("{0:00}:{1:00}", minutes, seconds);
    }

    protected override void Init()
    {
        signalOnViewClose = false;
        ourTeamCountLabels.text = "0";
        enemyTeamCountLabels.text = "0";
        timerActive = StaticContainer.Profile.BattleTutorialCompleted;
    }

    protected override void OnChildMouseDown(PSYViewEventArgs e)
    {
        switch (e.item)
        {
            case PSYItem.Button:
                switch (e.index)
                {
                    // Button 100 forwards the Tab key as a button event.
                    case 100:
                        PSYGUI.Event(PSYEvent.Button, PSYParams.New(ButtonKey.Tab));
                        break;
                }
                break;
        }
    }

    public override void PSYEventHandler(PSYEvent e, PSYParams param)
    {
        switch (e)
        {
            case PSYEvent.UnitBattleGot:
                Init();
                break;
            case PSYEvent.ScoreUpdate:

                var ourTeamScore = param.Get<int>(0);
                var enemyTeamScore = param.Get<int>(1);

                // Scores arrive scaled by 100, and integer division drops the remainder, so 1250
                // shows as 12.
                ourTeamCountLabels.text = (ourTeamScore / 100).ToString();
                enemyTeamCountLabels.text = (enemyTeamScore / 100).ToString();

                var angle = backRect.transform.localEulerAngles;
                // The back is turned by 180 degrees unless our team strictly leads; a tie also
                // turns it.
                angle.y = ourTeamScore > enemyTeamScore ? 0 : 180;
                backRect.transform.localEulerAngles = angle;

            break;
        }
    }

}
