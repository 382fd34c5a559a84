/*
 * Holds the data for one tournament award entry. The constructor fills place, display name,
 * currency award and rating area. ID, Status and Sprite keep their default values until a caller
 * sets them.
 */
using UnityEngine;

namespace RENRELOR
{
	public class UITorneioAward : IUITorneioAward, IUIItem
	{
		#region { Constructor
		public UITorneioAward(int place, string name, CurrencyValue award, RatingArea area)
		{
			Place = place;
			Name = name;
			Award = award;
			Area = area;
		}
		#endregion

		#region { Methods
		#endregion

		#region { Views
		#endregion

		#region { Animations
		#endregion

		#region { Events
		#endregion

		#region { Properties
		public int Place
		{
			get;
			set;
		}

		public int ID
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public Status Status
		{
			get;
			set;
		}

		public Sprite Sprite
		{
			get;
			set;
		}

		public CurrencyValue Award
		{
			get;
			set;
		}

		public RatingArea Area
		{
			get;
			set;
		}
		#endregion	
	}
}
