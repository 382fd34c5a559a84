/*
 * Builds a grid of day tiles from the month awards passed in setup, and shows the selected day's
 * details in a shared ItemDailyBonus panel. OnSetup stores the list of days. Init then creates one
 * tile per day, marks days not yet completed with a lock icon, and picks the current day so the
 * panel opens on it. Selecting a tile later re-runs PickDay for its index. MA and DA build a
 * thirty-day sample month with fixed statuses.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
	public class WndMonthBonus : ARController 
	{
		public Transform grid;
		public ARController itemsParent;
		public Sprite iconLock;

		public ItemDailyBonus panel;
		private List<ARController> items = new List<ARController>();
		private IUIMonthAwards content;
		private List<IUIDailyBonus> days= new List<IUIDailyBonus>();
        protected override void OnSetup(PSYParams param)
        {
            content = param.Get<IUIMonthAwards>(0);

            // With no content, days stays the empty list and Init creates no tiles.
            if (content == null)
            {
                return;
            }

            days = content.Days;
        }
        protected override void Init()
        {
			ARController item = null;

            int itemID = PSYTools.GetRandom(5) + 2; //2-6

            for (int n = 0; n < days.Count; n++)
            {
                item = itemsParent.AddChild(PSYItem.MonthBonus, grid) as ARController;
                item.view.index = n;
                // Four tiles per row, 310 apart, with rows stepping 70 down from -70. Example: day
                // index 5 sits at (310, -140).
                item.SetPosition(new Vector3((n%4)*310, -70 * (n / 4 + 1), 0));
                item.view.SetWidget("Text", PSYGUI.Localize("UI_Day") + " " + days[n].ID);
				if (!days[n].Completed)
				{
					item.view.SetWidget("Icon", iconLock);
					item.view.SetWidget("Icon", Color.white);
				}
				// The current day hides its icon, so the lock set above for an uncompleted day is
				// not shown.
				if (days[n].Current)
				{
					item.view.EnableWidget("Icon", false);
				}
				item.view.SetWidget("Image", days[n].Sprite);
				if (days[n].Current)
				{
					item.view.clickOnStart = true;
					PickDay(n);
				}
            }
		}

		protected override void OnChildSelect(PSYViewEventArgs e, bool selected)
		{
			if (e.item == PSYItem.MonthBonus)
			{
				if (selected)
				{
					PickDay(e.index);
				}
			}
		}
		private void PickDay(int index)
		{
			panel.Setup(PSYParams.New(days[index]));

			// The panel is opened only once; later picks just refill it.
			if (!panel.view.isOpened)
			{
				panel.view.Open(false);
			}
		}
	}
	internal class MA : IUIMonthAwards
	{
		private List<IUIDailyBonus> list = new List<IUIDailyBonus>();

		public MA()
		{
			list = new List<IUIDailyBonus>();
			for (int i = 0; i < 30; i++)
			{
				// Days 1-6 are Unlocked, day 7 is Examined and so counts as Current, and days 8-30
				// are Completed.
				list.Add(new DA(i + 1, i < 6 ? Status.Unlocked : (i == 6 ? Status.Examined : Status.Completed)));
			}
		}
		public List<IUIDailyBonus> Days
		{
			get
			{
				return list;
			}
		}
	}
	internal class DA : IUIDailyBonus, IUIItem
	{
		private int id;
		private Status status = Status.Unlocked;
		private List<IUIParameter> param = new List<IUIParameter>();

		public DA(int ID, Status status)
		{
			id = ID;
			this.status = status;

			for (int i = 0; i < 7; i++)
			{
				param.Add(new UIParameter());
			}
		}

		public int ID
		{
			get
			{
				return id;
			}
		}

		public string Name
		{
			get
			{
				return "NaMe";
			}
		}

		public Sprite Sprite
		{
			get
			{
				// Each read makes a new random choice of sticker.
				return ARGUETools.LoadSprite("Decals/Q2", "Sticker_70" + PSYTools.GetRandom(5));
			}
		}

		public string Description
		{
			get
			{
				return "Empty";
			}
		}

		public CurrencyValue Currency
		{
			get
			{
				return null;
			}
		}

		public Status Status
		{
			get
			{
				return status;
			}
		}

		public bool Completed
		{
			set
			{
				// Setting false only demotes a Completed status back to Unlocked and leaves any
				// other status unchanged.
				if (value) status = Status.Completed;
				else if (status == Status.Completed) status = Status.Unlocked;
			}
			get
			{
				return status == Status.Completed;
			}
		}
		public bool Current
		{
			set
			{
				if (value) status = Status.Examined;
				else if (status == Status.Examined) status = Status.Unlocked;
			}
			get
			{
				return status == Status.Examined;
			}
		}


		public List<IUIParameter> UIParameters
		{
			get
			{
				return param;
			}
		}


		public int Time
		{
			get
			{
				return PSYTools.GetRandom(2000);
			}
		}
	}
}
