/*
 * Shows details for the consumable selected in ARGUEStatic: a pooled list of rows (description,
 * each parameter with a non-zero change, and duration) plus a buy button. The button's caption,
 * price, icon and background depend on the consumable's status, its slot type, whether it replaces
 * the slot's current item, discount and VIP rules. Shop events re-run UpdateUI unless the current
 * slot is Ammunition. When the panel's own Open animation finishes, it opens the row list and sets
 * isOpened, which SetParameters reads to choose immediate or delayed row animations. Button clicks
 * use the needVIP value left by the last UpdateUI.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RENRELOR
{
	public class PanelModuleInfo : ARController
	{
		/// <summary>
		/// Delay, in the animation system's units, applied to row animations while the panel is not
		/// yet opened.
		/// </summary>
		public float globalDelay = 1;
		/// <summary>
		/// Vertical distance per text line of rows above, so multi-line rows push later rows down.
		/// </summary>
		public float spacing = 50;
		public Sprite btnBgrGreen;
		public Sprite btnBgrRed;
		public ARController buttonClose;
		public ARController itemsParent;
		public ButtonPrice buttonBuy;

		/// <summary>
		/// Pool of parameter rows reused across updates; a row's position in the list matches its
		/// display order.
		/// </summary>
		private List<ARController> items = new List<ARController>();
		private bool firstSet = true;
		/// <summary>
		/// True from the end of the panel's Open animation until the view closes.
		/// </summary>
		private bool isOpened;
		/// <summary>
		/// Reset on each UpdateUI; only the Unlocked branch can set it.
		/// </summary>
		private bool needVIP;
		
		
		public PanelModuleInfo() {}

		public override void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch(e)
			{
			case PSYEvent.ConsumableBought:
			case PSYEvent.BottomItemForced:
			case PSYEvent.BottomItemClicked:
			case PSYEvent.ConsumableDeath:
				// Ammunition slots leave this panel unchanged.
				if(ARGUEStatic.CurrentSlotType != ConsumableSlotType.Ammunition)
					UpdateUI();
				break;
			case PSYEvent.BackNavigation:
				EnableEvents(false);
				break;
			case PSYEvent.ModuleTypeSelected:
				ChangeModuleType(param.Int);
				break;
			}
		}
		
		protected override void OnViewClose ()
		{
			isOpened = false;
			itemsParent.view.Close(false);
		}

		protected override void OnChildClick(PSYViewEventArgs e)
		{
			// Only button clicks act, and the button with index 100 is excluded.
			if(e.item != PSYItem.Button)
				return;

			if(e.index == 100)
				return;


			// A VIP item without a VIP profile requests premium bank items instead of buying.
			// Otherwise the purchase uses the current template consumable, slot ID and slot type.
			if(needVIP)
				ARGUETools.DataRequest(DataKey.GetBankItems, DataType.UI, DonationType.Premium, true);
			else PSYGUI.Event(PSYEvent.BuyConsumable, PSYParams.New(ARGUEStatic.CurrentTemplateConsumable.ID, ARGUEStatic.CurrentSlotID, ARGUEStatic.CurrentTemplateConsumable.SlotType));
		}

		protected override void OnChildOpen(PSYViewEventArgs e)
		{
			// Parameter rows play their Custom1 slide animation as soon as they open.
			if(e.sender.item != PSYItem.ParameterShop)
				return;
			e.sender.PlayAnimation(PSYAnimationEvent.Custom1);
		}

		protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
		{
			if(this.view == cont.view)
			{
				switch(e)
				{
				case PSYAnimationEvent.Open:
					itemsParent.view.Open(false);
					isOpened = true;
					break;
				case PSYAnimationEvent.Close:
					// When the Ammunition window exists, the next open of the list, close button,
					// buy button and panel waits 0.3. The buy button also gets a 0.7 per-item
					// delay.
					var delayTime = PSYGUI.WindowExists(PSYWindow.Ammunition) ? 0.3f : 0;
					itemsParent.view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, delayTime);
					buttonClose.view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, delayTime);
					buttonBuy.view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, delayTime);
					buttonBuy.view.SetAnimationDelay(PSYAnimationEvent.Open, 0.7f);
					view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, delayTime);
					break;
				}
			}
			else if(cont.view == buttonBuy.view)
			{
				switch(e)
				{
				// The buy button opens only after its Enable animation completes.
				case PSYAnimationEvent.Enable:
					cont.view.Open(false);
					break;
				}
			}
		}

		private void ChangeModuleType(int typeIndex)
		{
			// The incoming index is zero-based while the enum is offset by one, so index 0 becomes
			// ModuleType value 1.
			ModuleType type = (ModuleType)(typeIndex + 1);
			view.SetWidget("Image", (Sprite)Resources.Load("UI/Sprites/Modules/Q2/Module_" +  type, typeof(Sprite)), true);
		}


		private void UpdateUI()
		{
			// With no consumable selected, nothing on the panel changes.
			if(ARGUEStatic.CurrentTemplateConsumable == null)
			{
				PSYDebug.Log(PSYDebug.Source.Temp, "RETURNING");
				return;
			}


			// 12 is the default button sound; the sell branches below switch it to 20.
			buttonBuy.sound = 12;
			view.SetWidget("Title", ARGUEStatic.CurrentTemplateConsumable.Name);
			
			SetParameters(ARGUEStatic.CTCParameters);
			
			
			//Update buttons
			bool replace = false;
			var buttonCaption = "UI_Buy";
			float price = ARGUEStatic.CurrentTemplateConsumable.CurrentPrice.Amount;
			// Replacement applies only outside Camouflages and Decals. If the slot holds a
			// different consumable, that item's sell price is deducted. For example, price 500
			// with an installed item selling for 200 gives 300 and the caption "UI_Replace"; a
			// higher sell price makes the price negative.
			if(ARGUEStatic.CurrentTemplateConsumable.SlotType != ConsumableSlotType.Camouflages && ARGUEStatic.CurrentTemplateConsumable.SlotType != ConsumableSlotType.Decals)
			{
				if(ARGUEStatic.GetCurrentSlotConsumable != null)
				{
					if(ARGUEStatic.CurrentTemplateConsumable.ID != ARGUEStatic.GetCurrentSlotConsumable.ID)
					{
						replace = true;
						buttonCaption = "UI_Replace";
						price -= ARGUEStatic.GetCurrentSlotConsumable.SellPrice.Amount;
					}
				}
			}

			needVIP = false;
			
			PSYDebug.Log(PSYDebug.Source.Temp, "status {0}", ARGUEStatic.CurrentUnit.GetConsumableStatus(ARGUEStatic.CurrentTemplateConsumable.ID));
			 
			switch(ARGUEStatic.CurrentUnit.GetConsumableStatus(ARGUEStatic.CurrentTemplateConsumable.ID))
			{
			// Camouflages and Decals offer Install with no price. Other bought items offer Sell at
			// their sell price on a red background.
			case Status.Bought:
				
				if(ARGUEStatic.CurrentTemplateConsumable.SlotType == ConsumableSlotType.Camouflages || ARGUEStatic.CurrentTemplateConsumable.SlotType == ConsumableSlotType.Decals)
				{
					view.GetWidget("ButtonCaption").SetPos(new Vector3(110, 60, 0));
					view.SetWidget("ButtonCaption", string.Empty);
					buttonBuy.view.SetWidget("Background", btnBgrGreen);
					buttonBuy.SetValue("UI_Install");
					buttonBuy.SetIcon(ARGUETools.EmptySprite);
					buttonBuy.view.GetWidget("Value").SetPos(new Vector3(0, 0, 0));
					// The button is repositioned only when WndTutorial.currentID is -1.
					if(WndTutorial.currentID == -1)
						SetButtonPos(new Vector3(0, 20, 0), false);
					buttonBuy.view.Enable(false);
				}
				else
				{
					buttonBuy.sound = 20;
					buttonBuy.view.SetWidget("Background", btnBgrRed);

					view.GetWidget("ButtonCaption").SetPos(new Vector3(110, 60, 0));
					view.SetWidget("ButtonCaption", "UI_Sell");
					buttonBuy.SetValue(ARGUETools.CurrencyFormat(ARGUEStatic.CurrentTemplateConsumable.SellPrice.Amount, false));
					buttonBuy.SetIcon(ARGUEStatic.CurrentTemplateConsumable.SellPrice.Type);
					buttonBuy.view.GetWidget("Value").SetPos(new Vector3(-26, 0, 0));
					if(WndTutorial.currentID == -1)
						SetButtonPos(new Vector3(100, 20, 0), true);
					buttonBuy.view.Enable(false);
				}

				break;
			case Status.Unlocked:
				// VIP is required when the item is VIP and the profile is not.
				needVIP = ARGUEStatic.CurrentTemplateConsumable.IsVip && !StaticContainer.Get<IProfile>(StaticType.Profile).IsVip;
				view.SetWidget("ButtonCaption", buttonCaption);
				view.GetWidget("ButtonCaption").SetPos(new Vector3(110, 60, 0));
				buttonBuy.view.SetWidget("Background", replace ? btnBgrRed : btnBgrGreen);
				if(WndTutorial.currentID == -1)
					SetButtonPos(new Vector3(100, 20, 0), true);
				// The discount is taken as a fraction of the full price and subtracted from price,
				// which may already include the replacement deduction. For example, 500 with
				// discount 0.2 gives 400; a replacement price of 300 with the same discount gives
				// 200.
				var showConsumablePrice = price - ARGUEStatic.CurrentTemplateConsumable.CurrentPrice.Amount * ARGUEStatic.CurrentTemplateConsumable.Discount;
				// The value shifts left by 26 to leave room for the icon only when both amounts
				// are non-zero.
				buttonBuy.view.GetWidget("Value").SetPos(new Vector3(price != 0 && showConsumablePrice != 0 ? -26 : 0,  0, 0));				
				
				string cost = PSYTools.CurrencyFormat(price);
				
				// A negative price means money back, so the formatted string's first character is
				// replaced by "+". Zero shows as free.
				if(price < 0)
					cost = "+" + cost.Substring(1);
				else if(price == 0)
					cost = "UI_Free";
				
				// With a discount, the discounted amount overrides the caption above and is
				// truncated to int before formatting.
				if(ARGUEStatic.CurrentTemplateConsumable.Discount > 0)
				{
					if(showConsumablePrice == 0)
						cost = "UI_Free";
					else if(showConsumablePrice < 0)
						cost = "+" + PSYTools.CurrencyFormat((int)showConsumablePrice).Substring(1);
					else
						cost = PSYTools.CurrencyFormat((int)showConsumablePrice);
				}
				
				if(needVIP)
					cost = "UI_PremiumAccount";
				buttonBuy.SetValue(cost);
				
				// The struck-through original price appears only with no VIP requirement, no
				// replacement and a positive discount. The discounted value moves down 20, Value0
				// shows the full price, and the cross widens by 20 per character, e.g. "500" gives
				// 50 + 3*20 = 110.
				if(!needVIP && !replace && ARGUEStatic.CurrentTemplateConsumable.Discount > 0)
				{
					buttonBuy.view.GetWidget("Value").SetYPos(-20);
					buttonBuy.view.SetWidget("Value0", price);
					buttonBuy.view.SetWidget("Icon0", ARGUETools.LoadSprite("Money", "Money_" + ARGUEStatic.CurrentTemplateConsumable.CurrentPrice.Type));
					buttonBuy.view.EnableWidget("Value0", true);
					buttonBuy.view.SetWidget("Cross", new Vector2(50 + price.ToString().Length * 20,6));
				}
				else
				{
					buttonBuy.view.GetWidget("Value").SetYPos(0);
					buttonBuy.view.EnableWidget("Value0", false);
				}
				
				
				// The icon is premium when VIP is needed, empty when either amount is zero, and
				// the price currency otherwise.
				if(needVIP)
					buttonBuy.SetIcon(ARGUETools.LoadSprite("DonationType_Premium", true));
				else if(price == 0 || showConsumablePrice == 0)
					buttonBuy.SetIcon(ARGUETools.EmptySprite);
				else
					buttonBuy.SetIcon(ARGUEStatic.CurrentTemplateConsumable.CurrentPrice.Type);
				buttonBuy.view.Enable(false);
				
				break;
			case Status.Installed:
				buttonBuy.view.GetWidget("Value").SetPos(new Vector3(-26, 0, 0));
				
				
				if(WndTutorial.currentID == -1)
					SetButtonPos(new Vector3(100, 20, 0), true);

				// An installed Camouflage or Decal shows "UI_Installed" further right and an
				// empty, disabled button. If the button has not opened yet, its open delays are
				// cleared so it appears without waiting.
				if(ARGUEStatic.CurrentTemplateConsumable.SlotType == ConsumableSlotType.Camouflages || ARGUEStatic.CurrentTemplateConsumable.SlotType == ConsumableSlotType.Decals)
				{
					view.SetWidget("ButtonCaption", "UI_Installed");
					view.GetWidget("ButtonCaption").SetPos(new Vector3(320, 60, 0));
					
					buttonBuy.SetValue(string.Empty);
					buttonBuy.view.SetWidget("Background", ARGUETools.EmptySprite);
					buttonBuy.SetIcon(ARGUETools.EmptySprite);
					buttonBuy.view.Disable(false);


					if(!buttonBuy.view.isOpened)
					{
						buttonBuy.view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, 0);
						buttonBuy.view.SetAnimationDelay(PSYAnimationEvent.Open, 0);
					}
				}
				else
				{
					buttonBuy.sound = 20;
					buttonBuy.view.SetWidget("Background", btnBgrRed);
					view.SetWidget("ButtonCaption", "UI_Sell");
					view.GetWidget("ButtonCaption").SetPos(new Vector3(110, 60, 0));
					buttonBuy.SetValue(PSYTools.CurrencyFormat(ARGUEStatic.CurrentTemplateConsumable.SellPrice.Amount, false));
					buttonBuy.SetIcon(ARGUEStatic.CurrentTemplateConsumable.SellPrice.Type);
					
					buttonBuy.view.Enable(false);
				}
				break;
			}
		}

		/// <summary>
		/// SetPosition is called only when the anchored position differs from the target.
		/// </summary>
		private void SetButtonPos(Vector3 pos, bool initial)
		{
			if(buttonBuy.GetComponent<RectTransform>().anchoredPosition3D != pos)
				buttonBuy.SetPosition(pos, false);
		}



		/// <summary>
		/// Iterates list.Count + 2 rows: index 0 is the description, 1..Count map to list[i-1], and
		/// the last is the duration. Parameters with DeltaPercent 0 are skipped without taking a
		/// pool slot, so num counts the rows shown. height sums the text lines of earlier rows, and
		/// each row targets y = -20 - spacing*height. For example, a 2-line description with
		/// spacing 50 puts the next row at -120, starting at -160.
		/// </summary>
		protected void SetParameters(List<IUIParameter> list)
		{
			if(list == null)
				return;
			
			ARController item = null;
			int num = 0;
			int height = 0;

			for(int i = 0; i < list.Count + 2; i++)
			{
				if(i > 0 && i < list.Count + 1 && list[i-1].DeltaPercent == 0)
					continue;
				
				bool newItem = false;
				//Get an item out of the pool or create a new one
				if(items.Count > num)
				{
					item = items[num];
				}
				else 
				{
					
					newItem = true;
					item = (ARController)itemsParent.AddChild(PSYItem.ParameterShop);
					item.view.index = num;
					items.Add(item);
				}
				// Each row starts 40 below its target, and its Custom1 move animation carries it
				// up to the target.
				item.SetPosition(new Vector3(0, -20 - spacing * height - 40, 0));
				item.view.SetAnimationValue(PSYAnimationEvent.Custom1, PSYAnimation.Type.Move, new Vector4(0, -20 - spacing * height, 0, 0));		
				
				
				
				if(newItem)
				{
					item.SetPosition(new Vector3(0, -20 - spacing * height - 40, 0));
					item.view.SetAnimationValue(PSYAnimationEvent.Custom1, PSYAnimation.Type.Move, new Vector4(0, -20 - spacing * height, 0, 0));
				
					// While the panel is open, new rows slide in at once; otherwise they wait for
					// globalDelay plus 0.1 per item.
					if(isOpened)
					{
						item.view.SetAnimationGlobalDelay(PSYAnimationEvent.Custom1, 0);
						item.view.SetAnimationIBDDelay(PSYAnimationEvent.Custom1, 0);
					}
					else
					{
						item.view.SetAnimationGlobalDelay(PSYAnimationEvent.Custom1, globalDelay);
						item.view.SetAnimationIBDDelay(PSYAnimationEvent.Custom1, 0.1f);
					}
				}
				else if(isOpened)
				{
					// Reused rows on an open panel are placed straight at their target, so they do
					// not slide up from below.
					item.SetPosition(new Vector3(0, -20 - spacing * height, 0));
					item.view.SetAnimationGlobalDelay(PSYAnimationEvent.Custom1, 0);
					item.view.SetAnimationIBDDelay(PSYAnimationEvent.Custom1, 0);
				}
				else
				{
					item.view.SetAnimationGlobalDelay(PSYAnimationEvent.Custom1, globalDelay);
					item.view.SetAnimationIBDDelay(PSYAnimationEvent.Custom1, 0.1f);
				}
				
				item.view.PlayAnimation(PSYAnimationEvent.Custom1);
				
				
				
				if(i == 0)
				{
					item.view.SetWidget("Text", ARGUEStatic.CurrentTemplateConsumable.Description);
					item.view.GetWidget("Text").SetSize(new Vector2(580, 0));
					item.view.SetWidget("Value", string.Empty);
				}
				else if(i == list.Count + 1)
				{
					item.view.SetWidget("Text", "UI_Parameter_Duration");
					item.view.SetWidget("Value", ARGUEStatic.CurrentTemplateConsumable.Duration);
					// The duration value takes the same colour as its label.
					item.view.SetWidget("Value", item.view.GetWidget("Text").color);
				}
				else
				{
					item.view.SetWidget("Text", "UI_Parameter_" + list[i-1].ParameterName);
					// At most one decimal is shown, with "+" for positive values, e.g. 2.5 gives
					// "+2.5" and 3 gives "+3".
					item.view.SetWidget("Value", ((list[i-1].OrigDeltaValue > 0) ? "+" : "") + string.Format("{0:0.#}", list[i-1].OrigDeltaValue));
					// A negative change is coloured green and a positive one red.
					item.view.SetWidget("Value", (list[i-1].OrigDeltaValue < 0) ? new Color(0.3568628f, 0.8392157f, 0, 1) : new Color(1, 0.1333334f, 0.04313726f, 1));
				}
				// The canvas is forced to update so the text generator reports the line count of
				// the text just set.
				Canvas.ForceUpdateCanvases();
				
				TextGenerator tg = item.view.GetWidget("Text").Text.cachedTextGenerator; // Cached TextGenerator
				height += tg.lineCount;
				num++;
			}
			
			//Disable unwanted items
			for(int i = items.Count-1; i >= num; i--)
			{
				items[i].view.Kill();
				items.RemoveAt(i);
			}
			
			firstSet = false;
		}
	}
}
