/*
 * Upgrades window that builds one item per unit module in a horizontal row and shows the selected
 * module's parameters in a panel. Init marks the first item to be clicked on start and raises
 * ModuleTypeSelected for index 0. A click updates currentIndex, raises the same event and
 * refreshes the panel. ModuleBought refreshes the panel again for the current module.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
	public class WndUpgrades : ARController
	{
		#region Variables - Public
		public PSYController itemsParent;
		public List<Sprite> upgradeItems = new List<Sprite>();
		public PanelParameters parameters;
		#endregion
		
		#region Variables - Private
		private int currentIndex;
		private List<ItemUpgrade> items = new List<ItemUpgrade>();
		#endregion
		
		#region { Methods
		protected override void Init()
		{
			for(int i = 0; i < ARGUEStatic.UnitModules.Length; i++)
			{
				AddItem(ARGUEStatic.UnitModules[i]);
			}
			// Needs at least one module, since items[0] and UnitModules[0] are read here.
			items[0].view.clickOnStart = true;
			PSYGUI.Event(PSYEvent.ModuleTypeSelected, PSYParams.New(0, ARGUEStatic.UnitModules[0].Type));
		}
		private void AddItem(IUIModule module)
		{
			ItemUpgrade item = (ItemUpgrade)itemsParent.AddChild(PSYItem.Upgrade);
			int index = items.Count;
			item.view.index = index;
			// Items sit 378 units apart starting at -756: index 0 is at -756, index 2 at 0 and
			// index 4 at 756.
			item.transform.localPosition = new Vector3(-756 + 378 * index, 0, 0);
			item.Setup(module.ToParam());
			items.Add(item);
		}
		#endregion
		
		#region { Events
		public override void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch(e)
			{
			case PSYEvent.ModuleBought:
				parameters.Setup(ARGUEStatic.UnitModules[currentIndex].UIParameters.ToParam());
				break;
			}
		}
		#endregion
		
		#region { Views
		protected override void OnChildClick(PSYViewEventArgs e)
		{
			switch(e.item)
			{
			case PSYItem.Upgrade:
				currentIndex = e.index;
				PSYGUI.Event(PSYEvent.ModuleTypeSelected, PSYParams.New(currentIndex, ARGUEStatic.UnitModules[currentIndex].Type));
				parameters.Setup(ARGUEStatic.UnitModules[currentIndex].UIParameters.ToParam());
				break;
			}
		}
		#endregion
		
		#region { Animations
		#endregion
		
		#region { Events
		#endregion
		
		#region { Properties
		#endregion
	}
}
