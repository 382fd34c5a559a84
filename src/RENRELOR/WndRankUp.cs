/*
 * Rank-up popup. Setup stores an IUIRankUp, and Init plays the optional UI sound and then fills
 * the chevron sprite, the two reward types with their icons and amounts, and the rank name.
 * Clicking the view opens the Ranks page with the chevron number, or 0 without content. The button
 * hides the popup.
 */
using System;

namespace RENRELOR
{
    public class WndRankUp : ARController
    {
        private IUIRankUp content;
        protected override void Init()
        {
            // sound is inherited; -1 skips the sound request.
            if (sound != -1)
            {
                PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(sound));
            }
            // Without content, only the sound plays and the widgets stay unchanged.
            if (content == null)
            {
                return;
            }
            view.SetWidget("Chevron", ARGUETools.LoadSprite("Chevron_" + content.Chevron), false);
            view.SetWidget("Text1", "UI_" + content.Value1.Type, false);
            view.SetWidget("Text2", "UI_" + content.Value2.Type, false);
            view.SetWidget("Icon1", ARGUETools.GetPriceIcon(content.Value1.Type), false);
            view.SetWidget("Icon2", ARGUETools.GetPriceIcon(content.Value2.Type), false);
            view.SetWidget("Value1", ARGUETools.CurrencyFormat(content.Value1.Amount), false);
            view.SetWidget("Value2", ARGUETools.CurrencyFormat(content.Value2.Amount), false);
            // The name key is one lower than the sprite number; for example, Chevron 3 shows
            // sprite Chevron_3 and the name UI_NameRank_2.
            view.SetWidget("Text0", "UI_NameRank_" + (content.Chevron - 1), false);
        }
        public override void Setup(PSYParams param)
        {
            content = param.Get<IUIRankUp>(0);
        }
        protected override void OnViewClick(PSYViewEventArgs e)
        {
            ARGUEManager.Layout(ARPage.Ranks, PSYParams.New(content == null ? 0 : content.Chevron));
        }
        protected override void OnChildClick(PSYViewEventArgs e)
        {
            switch (e.item)
            {
                case PSYItem.Button:
                    {
                        PSYGUI.Hide(PSYWindow.RankUp);
                        break;
                    }
            }
        }
    }
}
