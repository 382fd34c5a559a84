/*
 * Shows the end-of-battle scoreboard with the local team on the left and every other team on the
 * right. OnSetup takes the player list and the local team number. Init splits the list with
 * SortTeams, orders each side by damage, adds one row per player and writes each side's damage
 * total. SortTeams appends to the side lists, so a second Init run would add every player again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
	public class PanelResultTeam : ARController
	{
		public ARController panelL;
		public ARController panelR;
		public Transform gridL;
		public Transform gridR;

		// Private:
		private int myTeam;

		private List<IUIPlayer> players = new List<IUIPlayer>();
		private List<IUIPlayer> playersRight = new List<IUIPlayer>();
		private List<IUIPlayer> playersLeft = new List<IUIPlayer>();

		/// <summary>
		/// Sums one statistic over a team; an empty list gives 0.
		/// </summary>
		private int GetTotalValue(List<IUIPlayer> teamList, StatisticParameter paramName)
		{
			int result = 0;
			for(int i = 0; i < teamList.Count; i++)
			{
				result += teamList[i].GetStatisticItem(paramName);
			}
			return result;
		}

		protected override void OnSetup(PSYParams param)
		{
			players = param.Get<List<IUIPlayer>>(0);
			myTeam = StaticType.GameManager.Instance<IGameManager>().Team;
		}

		protected override void Init()
		{
			ItemBattlePlayer item = null;
			IUIPlayer p = null;
			ARController cont = null;
			Transform group = null;

			SortTeams();

			// The parameters are named in reverse, so the list sorts by damage in descending
			// order. On equal damage the local player comes first, because a player with IsMe true
			// compares before one with false.
			playersLeft.Sort(
				delegate(IUIPlayer two, IUIPlayer one)
				{
					int result = one.GetStatisticItem(StatisticParameter.Damage).CompareTo(two.GetStatisticItem(StatisticParameter.Damage));
					if(result == 0) result = one.IsMe.CompareTo(two.IsMe);
					return result;
				});
			for(int i = 0; i < playersLeft.Count; i++)
			{
				cont = panelL;
				group = gridL;
				item = (ItemBattlePlayer)cont.AddChild(PSYItem.PlayerResult, group, string.Empty);
				// count already includes the new child, so rows go at 0, -70, -140 down the panel
				// and the view index starts at 0.
				item.transform.localPosition = new Vector3(0, -70 * (cont.count - 1), 0);
				item.view.index = panelL.count - 1;
				item.Setup(playersLeft[i].ToParam());
			}

			playersRight.Sort(
				delegate(IUIPlayer two, IUIPlayer one)
				{
					int result = one.GetStatisticItem(StatisticParameter.Damage).CompareTo(two.GetStatisticItem(StatisticParameter.Damage));
					if(result == 0) result = one.IsMe.CompareTo(two.IsMe);
					return result;
				});
			for(int i = 0; i < playersRight.Count; i++)
			{
				cont = panelR;
				group = gridR;
				item = (ItemBattlePlayer)cont.AddChild(PSYItem.PlayerResult, group, string.Empty);
				item.transform.localPosition = new Vector3(0, -70 * (cont.count - 1), 0);
				item.view.index = panelR.count - 1;
				item.Setup(playersRight[i].ToParam());
			}

			panelL.view.SetWidget("TotalValueLeft", GetTotalValue(playersLeft, StatisticParameter.Damage).ToString(), false);
			panelR.view.SetWidget("TotalValueRight", GetTotalValue(playersRight, StatisticParameter.Damage).ToString(), false);
		}

		private void SortTeams()
		{
			for(int i = 0; i < players.Count; i++)
			{
				IUIPlayer p = players[i];
				if(p.Team == myTeam)
				{
					playersLeft.Add(p);
				}
				else
				{
					playersRight.Add(p);
				}
			}
		}
	}
}
