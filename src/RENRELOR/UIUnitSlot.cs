/*
 * Describes a buy-slot entry for unit lists by a name and a slot count only; every other property
 * returns a fixed value: ID 0, no sprite, Unlocked status and no discount.
 */
using UnityEngine;

namespace RENRELOR
{
	public class UIUnitSlot : IUIUnitSlot, IUIItemBottom, IUIItem
	{
		private string name = "UI_BuySlot";

		/// <summary>
		/// Stays -1 when no slot count is passed.
		/// </summary>
		public int count = -1;

		public UIUnitSlot(string name = "UI_BuySlot", int slotsCount = -1)
		{
			this.name = name;
			this.count = slotsCount;
		}

		public int Count
		{
			get
			{
				return this.count;
			}
		}

		public int ID
		{
			get
			{
				return 0;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
		}

		public Sprite Sprite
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
				return Status.Unlocked;
			}
		}

		public float Discount
		{
			get
			{
				return 0f;
			}
		}
	}
}
