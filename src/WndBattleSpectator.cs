/*
 * Shows the watched player's nick, vehicle name and health bar while spectating. The panel
 * subscribes to the watched unit so that Hit messages update the bar, and it moves its
 * subscription whenever an OnSpectate event switches targets. On mobile input two buttons send
 * zoom and fire presses; otherwise the first two buttons are removed.
 */
using RENRELOR;
using UnityEngine;

/// <summary>
///  Panel which shows all info about spectating player
/// </summary>
public class WndBattleSpectator : ARController, ISubscriber
{
    [SerializeField]
    private ARController bar;

    private IUnitBehaviour currentUnit;
    /// <summary>
    /// Full-health bar colour, read from the bar image in Init and blended toward red as health
    /// drops.
    /// </summary>
    private Color barColor = Color.green;

    public string Description { get { return name; } set { name = value; } }

    protected override void Init()
    {
        barColor = bar.view.GetWidget("Image").color;
        var camera = StaticType.MainCamera.Instance<IMainCamera>();
        if (camera.SpectatorMode && camera.CurrentTarget != null)
        {
            currentUnit = camera.CurrentTarget;
            Refresh(); 
            currentUnit.AddSubscriber(this);
        }

        if (StaticType.Input.Instance<IInput>().IsMobile == false)
        {
            // Without mobile input the first two buttons are removed.
            GetChild(PSYItem.Button, 0).view.Kill();
            GetChild(PSYItem.Button, 1).view.Kill();
        }
    }


    private void Refresh()
    {
        if (currentUnit == null)
            return;

        Clamper hpClamper = currentUnit.HPSystem.Settings[Setting.HP];

        bar.view.SetWidget("Image", hpClamper.Percent);
        bar.view.SetWidget("Value", Mathf.RoundToInt(hpClamper.Current) + "/" + Mathf.RoundToInt(hpClamper.Max));
        // The colour moves from the start colour toward red as health falls; at 25% HP the blend
        // factor is 0.75.
        bar.view.SetWidget("Image", Color.Lerp(barColor, Color.red, 1f - hpClamper.Percent));

        view.SetWidget("Nick", currentUnit.Data.Nick);
        view.SetWidget("Unit", "(" + currentUnit.UnitBattle.Name + ")");
    }

    public override void PSYEventHandler(PSYEvent e, PSYParams param)
    {
        switch (e)
        {
            case PSYEvent.OnSpectate:
                // The old target's subscription is dropped first so its Hit messages no longer
                // change this bar.
                if (currentUnit != null)
                    currentUnit.RemoveSubscriber(this);
                currentUnit = param.Get<IUnitBehaviour>(0);
                Refresh();
                currentUnit.AddSubscriber(this);
                break;
        }
    }

    public void Reaction(Message message, params object[] parameters)
    {
        switch (message)
        {
            case Message.Hit:
                IUnitIndicator sender = parameters.Get<IUnitIndicator>(0);
                // Hits without an IUnitIndicator sender are ignored; otherwise the bar uses the
                // health values carried in the message.
                if (sender == null)
                    return;
                Clamper hp = parameters.Get<Clamper>(0);

                bar.view.SetWidget("Image", hp.Percent);
                bar.view.SetWidget("Value", Mathf.RoundToInt(hp.Current) + "/" + Mathf.RoundToInt(hp.Max));
                bar.view.SetWidget("Image", Color.Lerp(barColor, Color.red, 1f - hp.Percent));

                break;
        }
    }

    protected override void OnChildMouseDown(PSYViewEventArgs e)
    {
        PSYParams param = new PSYParams();
        switch (e.controller.name)
        {
            case "LeftButton":
                param.Add(ButtonKey.Zoom);
                break;

            case "RightButton":
                param.Add(ButtonKey.Fire1);
                break;
        }

        // Down is always added, so a child with another name sends a Down with no key.
        param.Add(ButtonMode.Down);
        PSYGUI.Event(PSYEvent.Button, param);
    }
}
