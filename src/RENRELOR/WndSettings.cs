/*
 * A settings window with five tabbed panels, only one of which is active at a time. Init fills
 * every panel from the stored options, opens the quit button only during battle and raises a Fire1
 * button-up event. After that, tab clicks switch panels through ChangePanel, and buttons 99 and
 * 100 quit to the hangar or navigate back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
  public class WndSettings : ARController
  {
    public PanelTitle title;

    public ARController panelMain;
    public ARController panelGraphics;
    public ARController panelControls;
    public ARController panelMarkers;
    public ARController panelSound;

    public ARController buttonQuit;

    private List<ARController> panels;
    private ARController currentPanel;

    protected override void Init()
    {
      if (ARGUEManager.IsBattle)
      {
        buttonQuit.view.Open();
      }

      title.Set(PSYParams.New(typeof(SettingsTab), 0, "Settings"));
      // The order here matches the tab indices 0 to 4 in ChangePanel, and the list must exist
      // before ChangePanel runs, because its loop reads it.
      panels = new List<ARController>() {panelMain, panelGraphics, panelControls, panelMarkers, panelSound};
      ChangePanel(0);

      options = StaticContainer.Options;
      // Each panel gets its own parameter object from a separate ToParam call.
      panelMain.Setup(options.ToParam());
      panelGraphics.Setup(options.ToParam());
      panelControls.Setup(options.ToParam());
      panelMarkers.Setup(options.ToParam());
      panelSound.Setup(options.ToParam());

      PSYParams param = new PSYParams();
      param.Add(ButtonKey.Fire1);
      param.Add(ButtonMode.Up);
      PSYGUI.Event(PSYEvent.Button, param);
    }

    protected override void OnChildClick(PSYViewEventArgs e)
    {
      switch (e.item)
      {
        case PSYItem.Tab:
          ChangePanel(e.index);
          break;
        case PSYItem.Button:
          switch (e.index)
          {
            case 99:
              WndMessageBox.MB_QuitToHangar();
              break;
            case 100:
              ARGUEManager.NavigateBack();
              break;
          }
          break;
      }
    }

    private void ChangePanel(int index)
    {
      // An index outside 0 to 4 keeps the previously current panel.
      switch (index)
      {
        case 0:
          currentPanel = panelMain;
          break;
        case 1:
          currentPanel = panelGraphics;
          break;
        case 2:
          currentPanel = panelControls;
          break;
        case 3:
          currentPanel = panelMarkers;
          break;
        case 4:
          currentPanel = panelSound;
          break;
      }

      currentPanel.gameObject.SetActive(true);
      for (int i = 0; i < panels.Count; i++)
      {
        if (panels[i] != currentPanel)
        {
          panels[i].gameObject.SetActive(false);
        }
      }
    }

    private IOptions options;
  }
}
