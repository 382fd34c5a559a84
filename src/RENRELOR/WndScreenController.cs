/*
 * Moves itself to the top of its siblings on each tick and asks for a full-screen settings change
 * when a child is pressed. It also mirrors the full-screen option on its button whenever settings
 * update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
  public class WndScreenController : ARController
  {
    [SerializeField] private ARController button;

    protected override void Init()
    {
      EnableUpdate();
    }

    protected override void OnChildMouseDown(PSYViewEventArgs e)
    {
      PSYGUI.Event(PSYEvent.SettingsChanged, PSYParams.New(SettingsTab.Graphics, 5, GameSettingsParameter.FullScreen));
    }

    protected override void UpdateEventHandler(PSYUpdateType type)
    {
      switch (type)
      {
        case PSYUpdateType.Micro50:
          // This runs on each Micro50 tick, which EnableUpdate in Init turns on.
          transform.SetAsLastSibling();
          break;
      }
    }

    public override void PSYEventHandler(PSYEvent e, PSYParams param)
    {
      switch (e)
      {
        case PSYEvent.SettingsUpdate:
          button.view.PlayAnimation(StaticContainer.Options.FullScreen ? PSYAnimationEvent.SettingsCtrlOn : PSYAnimationEvent.SettingsCtrlOff);
          break;
      }
    }
  }
}
