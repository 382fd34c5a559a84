/*
 * Lists games in a scrolling grid; each tile shows either an installed mark or its reward. A click
 * sends a PlayerRequest with the tile index, then switches the layout to the Hangar. The list
 * comes from setup when given, otherwise from the GamesContainer instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
    public class WndOurGames : ARController
    {
		public Transform grid;
		public ARController content;

        public ScrollRect scrollRect;
		public ARController scrollBar;

		private IUIOurGame[] ar;
		private List<ARController> items = new List<ARController>();

		protected override void Init()
		{
			// Falls back to the container only when setup supplied no array.
			if (ar == null)
				ar = ExtensionMethods.Instance<IGamesContainer>(StaticType.GamesContainer).Games;
			for (int i = 0; i < ar.Length; i++)
			{
				AddItem(ar[i]);
			}

			if (!ARGUEManager.IsGamepad)
				scrollBar.view.GetWidget("JoyFrame").SetScale(Vector2.zero);
		}

		protected override void OnSetup(PSYParams param)
		{
			ar = param.Get<IUIOurGame[]>(0);
		}

		private void AddItem(IUIOurGame content)
		{
			var item = this.content.AddChild(PSYItem.OurGames, grid) as ARController;
			// The tile index is its position in items, which follows the array order, so the click
			// index matches the game's array index. Null entries still get a blank tile to keep
			// this alignment.
			item.view.index = items.Count;
			items.Add(item);

			if (content == null)
			{
				return;
			}
			
			item.view.SetWidget("Image", content.Sprite);
			item.view.SetWidget("Text", content.Name);
			if (content.Status == Status.Installed)
			{
				item.view.EnableWidget("Checker");
				item.view.EnableWidget("Icon", false);
				item.view.EnableWidget("Value", false);
			}
			else
			{
				item.view.SetWidget("Value", ARGUETools.CurrencyFormat(content.Reward.Amount));
				item.view.SetWidget("Icon", ARGUETools.GetPriceIcon(content.Reward.Type));
			}

		}

        protected override void OnChildClick(PSYViewEventArgs e)
        {
			PSYGUI.Event(PSYEvent.PlayerRequest, PSYParams.New(PlayerActionRequest.OurGame, e.index));
			ARGUEManager.Layout(ARPage.Hangar);
        }
    }
}
