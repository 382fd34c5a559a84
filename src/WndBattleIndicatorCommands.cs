/*
 * Keeps a roster of unit rows, with allies under one panel and enemies under another, and at most
 * one row per player id. Init scans the AnyUnit and MineUnit indicators of every window in
 * ARGUEStatic.IndicatorsDict. Later AddIndicator and RemoveUnitIndicator events aimed at
 * BattleIndicatorCommands add one unit or mark it destroyed. Removal only switches a row to the
 * UnitDestroy state, and a later indicator with the same player id takes that row over. Each
 * change re-sorts the rows so that living units come before destroyed ones.
 */
using UnityEngine;
using System.Collections.Generic;
using RENRELOR;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;

public class WndBattleIndicatorCommands : ARController
{
	#region EXTERNAL INSPECTOR ASSIGNED
	[SerializeField] ARController panelOurUnits;
	[SerializeField] ARController panelEnemyUnit;

	[SerializeField] RectTransform ourItemsParent;
	[SerializeField] RectTransform enemyItemsParent;
	#endregion

	#region INSPECTOR ASSIGND
	/// <summary>
	/// Maps player id to row. Nothing in this class removes entries, which is what lets a returning
	/// player's new indicator find its old row.
	/// </summary>
	Dictionary<int, ItemBattleIndicatorCommand> itemsDict = new Dictionary<int, ItemBattleIndicatorCommand> ();
	#endregion

	#region INTERNAL ASSIGND
	Dictionary<IUnitIndicator, ItemBattleIndicatorCommand> dictAllyIndicators = new Dictionary<IUnitIndicator, ItemBattleIndicatorCommand> ();
	Dictionary<IUnitIndicator, ItemBattleIndicatorCommand> dictEnemyIndicators = new Dictionary<IUnitIndicator, ItemBattleIndicatorCommand> ();
	#endregion

	#region MONOBEHAVIOUR
	protected override void Init ()
	{
		base.Init ();

		AddIndicator ();
	}
	#endregion

	#region EXTERNAL METHODS
	public void AddIndicator (IUnitIndicator unitIndicator = null)
	{
		// A single indicator skips the scan and the final sort, since AddUnitIndicatorItem sorts
		// its own side.
		if (unitIndicator != null) {
			AddUnitIndicatorItem (unitIndicator);
			return;
		}

		Dictionary<PSYWindow, List<IIndicator>> dict = ARGUEStatic.IndicatorsDict;
		IIndicator indicator = null;
		foreach (KeyValuePair<PSYWindow, List<IIndicator>> key in dict) {
			for (int i = 0; i < key.Value.Count; i++) {
				indicator = key.Value [i];
				// The same unit listed under several windows maps to one player id, so repeats
				// only trigger a re-sort, not a second row.
				if (indicator.CurrentTypeMapIndicator == TypeMapIndicator.AnyUnit || indicator.CurrentTypeMapIndicator == TypeMapIndicator.MineUnit) {
					AddUnitIndicatorItem ((IUnitIndicator)indicator);
				}
			}
		}

		SortIndicators (dictEnemyIndicators);
		SortIndicators (dictAllyIndicators);
	}

	public void RemoveIndicator (IIndicator unitIndicator)
	{
		RemoveUnitIndicatorItem ((IUnitIndicator)unitIndicator);
	}

	public override void PSYEventHandler (PSYEvent e, PSYParams param)
	{
		switch (e) {
		case PSYEvent.AddIndicator:
			if (param.Get<List<PSYWindow>> (0).Contains (PSYWindow.BattleIndicatorCommands)) {
				AddIndicator (param.Get<IUnitIndicator> (0));
			}
			break;
		case PSYEvent.RemoveUnitIndicator:
			if (param.Get<List<PSYWindow>> (0).Contains (PSYWindow.BattleIndicatorCommands)) {
				RemoveIndicator (param.Get<IIndicator> (0));
			}
			break;
		}
	}
	#endregion

	#region PRIVATE METHODS
	private void SortItems (List<ItemBattleIndicatorCommand> list, bool ally = false)
	{
		List<ItemBattleIndicatorCommand> items = new List<ItemBattleIndicatorCommand> ();
		for (int i = 0; i < list.Count; i++) {
			// Stable partition: living rows move to items in order, and destroyed ones stay behind
			// to be appended after. For [A dead, B live, C dead, D live] the result is [B, D, A,
			// C], which gets sibling indexes 0 to 3.
			if (!list [i].Destroyed) {
				items.Add (list [i]);
				list.RemoveAt (i);
				// Step back because RemoveAt shifted the next row into index i.
				i--;
			}
		}
		items.AddRange (list);
		for (int i = 0; i < items.Count; i++) {
			items [i].transform.SetSiblingIndex (i);
		}
	}

	private void SortIndicators (Dictionary<IUnitIndicator, ItemBattleIndicatorCommand> dict)
	{
		List<ItemBattleIndicatorCommand> ally = new List<ItemBattleIndicatorCommand> ();
		List<ItemBattleIndicatorCommand> enemy = new List<ItemBattleIndicatorCommand> ();

		foreach (KeyValuePair<IUnitIndicator, ItemBattleIndicatorCommand> pair in dict) {
			if (pair.Key.IsAlly) {
				ally.Add (pair.Value);
			} else {
				enemy.Add (pair.Value);
			}
		}
		SortItems (ally, true);
		SortItems (enemy);
	}

	public void AddUnitIndicatorItem (IUnitIndicator unitIndicator)
	{
		ItemBattleIndicatorCommand item = null;
		// Looked up by player id rather than by indicator, so a new indicator object for the same
		// player reaches the existing row.
		itemsDict.TryGetValue (unitIndicator.Data.playerId, out item);

		if (item != null) {
			// A living row means the unit is already shown, so only the order is refreshed and
			// Setup is not repeated.
			if (!item.Destroyed) {
				SortIndicators (unitIndicator.IsAlly ? dictAllyIndicators : dictEnemyIndicators);
				return;
			} else {
				if (unitIndicator.IsAlly) {
					// Drop the old indicator that owned this row and re-key the row to the new
					// one, so the side's count stays the same.
					dictAllyIndicators.Remove (dictAllyIndicators.GetKeyByValue (item));
					dictAllyIndicators [unitIndicator] = item;
				} else {
					dictEnemyIndicators.Remove (dictEnemyIndicators.GetKeyByValue (item));
					dictEnemyIndicators [unitIndicator] = item;
				}
			}
		} else {
			// Other indicator types leave item null, so the method sorts and returns without
			// setting anything up.
			switch (unitIndicator.CurrentTypeMapIndicator) {
			case TypeMapIndicator.AnyUnit:
			case TypeMapIndicator.MineUnit:
				{
					if (unitIndicator.IsAlly) {
						item = (ItemBattleIndicatorCommand)panelOurUnits.AddChild (PSYItem.BattleIndicatorCommand, ourItemsParent, string.Empty);
						dictAllyIndicators.Add (unitIndicator, item);
					} else {
						item = (ItemBattleIndicatorCommand)panelEnemyUnit.AddChild (PSYItem.BattleIndicatorCommand, enemyItemsParent, string.Empty);
						dictEnemyIndicators.Add (unitIndicator, item);
					}
					itemsDict [unitIndicator.Data.playerId] = item;
					break;
				}
			}
		}

		SortIndicators (unitIndicator.IsAlly ? dictAllyIndicators : dictEnemyIndicators);

		if (item == null)
			return;

		PSYParams param = new PSYParams (false);
		// The first value is the side's current count: the third ally added gets 3, while a reused
		// row gets the unchanged count.
		param.Add (
			unitIndicator.IsAlly ? 
			dictAllyIndicators.Count.ToParam () :
			dictEnemyIndicators.Count.ToParam ()
		);
		param.Add (true);
		param.Add (unitIndicator.ToParam ());
		item.Setup (param);
	}

	public void RemoveUnitIndicatorItem (IUnitIndicator unitIndicator)
	{
		ItemBattleIndicatorCommand item = null;
		switch (unitIndicator.CurrentTypeMapIndicator) {
		case TypeMapIndicator.AnyUnit:
		case TypeMapIndicator.MineUnit:
			{
				if (unitIndicator.IsAlly) {
					dictAllyIndicators.TryGetValue (unitIndicator, out item);
				} else {
					dictEnemyIndicators.TryGetValue (unitIndicator, out item);
				}
				if (item == null)
					return;

				// The row is kept in every map rather than destroyed, so sorting pushes it to the
				// end and AddUnitIndicatorItem can reuse it.
				PSYParams param = new PSYParams (false);
				param.Add (false);
				param.Add (StateUnitIndicator.UnitDestroy);
				item.Setup (param);

				SortIndicators (unitIndicator.IsAlly ? dictAllyIndicators : dictEnemyIndicators);
				break;
			}
		}
	}
	#endregion
}
