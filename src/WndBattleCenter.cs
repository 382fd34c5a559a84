/*
 * Drives the central battle HUD: the HP and reload bars, and an on-screen sight marker that
 * follows the current aim point. Init fills the bars and the sight sprites and caches the game
 * controller. GUI events then update HP, replace the tracked ISight, play a central notification
 * or dim the static sight. Each frame, Update copies the current unit's reload progress into the
 * bar and projects the sight's world position to the screen with smoothing. In spectator mode the
 * bars are hidden at Init, after the Enable animation and on a spectate event.
 */
using UnityEngine;
using RENRELOR;

public class WndBattleCenter : ARController
{
    [SerializeField]
    private PSYView progressBars;
    [SerializeField]
    private PSYView panel;

    [SerializeField]
    private RectTransform sightRectTransform;
	[SerializeField]
    private Sprite sightFloating;
    [SerializeField]
    private Sprite sightStatic;
    [SerializeField]
    private float pixelsIndicatorUpToPer1000M = 1f;
    [SerializeField]
    private float constUp = 1f;
    [SerializeField]
    private UnityEngine.UI.Image sightFloatingElement;
    [SerializeField]
    private UnityEngine.UI.Image sightStaticElement;

    /// <summary>
    /// Position the sight jumps to when the aim point is 90 degrees or more away from the camera's
    /// forward direction.
    /// </summary>
    private Vector3 farPoint = new Vector2(-3000f, -3000f);
    /// <summary>
    /// Smoothed screen position of the sight, kept between frames so UpdateSight can lerp from it;
    /// its z is zero from the Vector2 conversion.
    /// </summary>
    private Vector3 sightPosition = new Vector2();
    /// <summary>
    /// Aim point being tracked, set by SetAimer on start and on SetAimer events; UpdateSight does
    /// nothing while it is null.
    /// </summary>
    private ISight sight;
    /// <summary>
    /// Camera transform, cached on the first UpdateSight call that finds a main camera.
    /// </summary>
    private Transform mCameraTransform;
    private IGameController gameController;
    private float reloadingProgress;
    /// <summary>
    /// The setter pushes to the ProgressReload widget only when the value changes, so the per-frame
    /// assignment in UpdateReload does not redraw an unchanged bar.
    /// </summary>
    private float ReloadingProgress
    {
        get { return reloadingProgress; }
        set
        {
            if (reloadingProgress == value) return;
            reloadingProgress = value;
            progressBars.SetWidget("ProgressReload", reloadingProgress);
        }
    }

    protected override void Init()
    {
        base.Init();

        // Seeds the HP bar from the current unit; later changes arrive through Hit and
        // UnitBattleGot events.
        Clamper hp = ARGUEStatic.CurrentUnit.HP;
        progressBars.SetWidget("ProgressHP", hp.Percent);
        view.SetWidget("SightFloating", sightFloating);
        // SetNativeSize after each sprite swap resizes the image to the new sprite's pixel size.
        sightFloatingElement.SetNativeSize();
        view.SetWidget("SightStatic", sightStatic);
        sightStaticElement.SetNativeSize();

        gameController = ExtensionMethods.Instance<IGameController>(StaticType.GameController);
		
		if (ExtensionMethods.Instance<IMainCamera>(StaticType.MainCamera).SpectatorMode)
        {
            progressBars.gameObject.SetActive(false);
        }
    }
	
	/// <summary>
	/// Enable can complete after Init, so in spectator mode this also hides the static sight and
	/// the whole sight marker, not only the bars.
	/// </summary>
	protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
    {
        switch (e)
        {
            case PSYAnimationEvent.Enable:
                {
					if (ExtensionMethods.Instance<IMainCamera>(StaticType.MainCamera).SpectatorMode)
					{
						progressBars.gameObject.SetActive(false);
						sightStaticElement.gameObject.SetActive(false);
						sightRectTransform.gameObject.SetActive(false);
					}
					break;
                }
        }
    }

    protected override void OnChildSelect(PSYViewEventArgs e, bool selected)
    {
        switch (e.item)
        {
            case PSYItem.Button:
                {
                    var i = e.index;
                    switch (i)
                    {
                        case 1:
                            // Button index 1 forwards a Settings button event; other buttons are
                            // ignored.
                            PSYGUI.Event(PSYEvent.Button, PSYTools.ToParam(ButtonKey.Settings));
                            break;
                    }
                    break;
                }
        }
    }

    public override void PSYEventHandler(PSYEvent e, PSYParams param)
    {
        switch (e)
        {
            case PSYEvent.Hit:
                // Hit carries the new HP Clamper itself, while UnitBattleGot rereads it from the
                // current unit.
                var clamp = param.Get<Clamper>(0);
                progressBars.SetWidget("ProgressHP", clamp.Percent);
                break;
            case PSYEvent.UnitBattleGot:
                var hp = ARGUEStatic.CurrentUnit.HP;
                progressBars.SetWidget("ProgressHP", hp.Percent);
                break;
            case PSYEvent.SetAimer:
                SetAimer(param.Get<ISight>(0));
                break;
            case PSYEvent.BattleCentralNotification:
                {
                    var text01 = param.Get<string>(0);
                    var text02 = param.Get<string>(1);
                    var text03 = param.Get<string>(2);
                    // A random angle tilts the message image, and the opposite angle is handed to
                    // the Custom1 animation, with value 3, before it plays.
                    var angle = PSYTools.GetRandom(6, true);
                    view.GetWidget("CentralMessageImage")
                        .SetRot(new Vector3(0f, 0f, angle));
                    view.SetAnimationValue(PSYAnimationEvent.Custom1, 3f, new Vector4(0f, 0f, -angle, 0f));
                    // Only the first string is localized; the second is appended as is and the
                    // third is not shown.
                    view.SetWidget("CentralMessageText", PSYGUI.Localize(text01) + " " + text02);
                    view.PlayAnimation(PSYAnimationEvent.Custom1);
                    break;
                }
            case PSYEvent.UnitAimed:
                // Full opacity while a unit is aimed at, 0.4 otherwise.
                view.GetWidget("SightStatic").SetAlpha(param.Get<bool>(0) ? 1f : 0.4f);
                break;
            case PSYEvent.OnSpectate:
                if (ExtensionMethods.Instance<IMainCamera>(StaticType.MainCamera).SpectatorMode)
                {
                    progressBars.gameObject.SetActive(false);
                    sightStaticElement.gameObject.SetActive(false);
                }
                break;
        }
    }

    private void SetAimer(ISight sight)
    {
        this.sight = sight;
    }

    protected override void OnStart()
    {
        base.OnStart();
        SetAimer(StaticContainer.BattleController.CurrentUnit.Aimer);
    }

    protected virtual void Update()
    {
        UpdateReload();
        UpdateSight();
    }

    private void UpdateReload()
    {
        // With no unit the bar keeps its last progress.
        if (StaticContainer.BattleController.CurrentUnit == null) return;
        ReloadingProgress = StaticContainer.BattleController.CurrentUnit.WeaponReloadingProgress;
    }

    private void UpdateSight()
    {
        // Stops tracking once the battle has ended, or while the sight or the game controller is
        // missing.
        if (sight == null || gameController == null || gameController.BattleEnded) return;
        if (mCameraTransform == null)
        {
            if (StaticContainer.MainCamera == null) return;
            mCameraTransform = StaticContainer.MainCamera.Camera.transform;
        }
        // Angle between the camera's view direction and the direction to the aim point; at 90
        // degrees or more the point is beside or behind the camera, so it is not projected and the
        // sight jumps to farPoint instead.
        var angle = Vector3.Angle(mCameraTransform.forward, sight.Position - mCameraTransform.position);
        // Otherwise the sight moves a Time.deltaTime * 10 fraction of the way to the projected
        // point, about 0.17 at 60 fps, so it eases in over several frames; the return from
        // farPoint is eased the same way.
        sightPosition = (angle >= 90f)?farPoint:Vector3.Lerp(
                            sightPosition,
							StaticContainer.MainCamera.Camera.WorldToScreenPoint(sight.Position),
                            Time.deltaTime * 10);
        // Screen pixels are scaled by the canvas coefficient into canvas units, and z is dropped.
        sightRectTransform.anchoredPosition =
			(Vector2) (sightPosition * StaticContainer.UI.CanvasCoefficient);
    }
}
