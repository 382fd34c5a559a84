/// <summary>
/// Handles consumable button clicks in the same way as WndBattleConsumables. A mouse down on button
/// 0, 1 or 2 sends a Button event carrying Slot_3, Slot_4 or Slot_5 with ButtonMode.Down. Other
/// button indexes send the event with no parameters, and mouse downs on non-button items send
/// nothing.
/// </summary>
public class WndBattleConsumablesCompact : BattleConsumablesClass
{
    protected override void OnChildMouseDown(PSYViewEventArgs e)
    {
        switch (e.item)
        {
            case PSYItem.Button:
                {
                    PSYParams param = new PSYParams();
                    var i = e.index; switch (i)
                    {
                        case 0:
                            param.Add(RENRELOR.ButtonKey.Slot_3);
                            param.Add(RENRELOR.ButtonMode.Down);
                            break;

                        case 1:
                            param.Add(RENRELOR.ButtonKey.Slot_4);
                            param.Add(RENRELOR.ButtonMode.Down);
                            break;

                        case 2:
                            param.Add(RENRELOR.ButtonKey.Slot_5);
                            param.Add(RENRELOR.ButtonMode.Down);
                            break;
                    }
                    PSYGUI.Event(PSYEvent.Button, param);
                    break;
                }
        }
    }
}
