/*
 * Applies the effect of a used consumable and takes one unit of it from the player's store
 * balance, as a lazily created singleton. It also keeps the time a guardian shield ends, 24 hours
 * after its last use, read from PlayerPrefs when the instance is made and again on each shield
 * use.
 */
using System;
using UnityEngine;
using Soomla.Store;
using Alritix.AOM;

namespace Alritix.AOM{
	public class GameItemCore
	{
		private const string PP_ITEM_GS_LAST_USE = "PP_ITEM_GS_LAST_USE";

		private static GameItemCore instance;
		private GameItemCore(){
			ReadGuardianShieldTime();
		}

		public static GameItemCore Instance
		{
			get
			{
				if (instance == null){
					instance = new GameItemCore();
				}
				return instance;
			}
		}

		private void ReadGuardianShieldTime(){
			double gsLast           = double.Parse(PlayerPrefs.GetString(PP_ITEM_GS_LAST_USE, "0"));
			guardianShieldTime      = UnitConverter.ConvertToDateTime(gsLast).AddHours(24);
		}

		/// <summary>
		/// The id is tested against every item in turn; a match runs that item's effect and then
		/// takes one unit. The four keys only have a unit taken here.
		/// </summary>
		public void UseItem(string itemId){
			if(AOMAssets.MakeItRainGIVG.ItemId.Equals(itemId)){
				GameManager.instance.fairyTreasureGroup.GetComponent<TreasureGroupController>().FairyGroupStart();
				AOMAssets.MakeItRainGIVG.Take(1);
			}
			if(AOMAssets.SkillRefreshGIVG.ItemId.Equals(itemId)){
				EventManager.RefreshSkillItemActive();
				AOMAssets.SkillRefreshGIVG.Take(1);
			}
			if(AOMAssets.PowerOfHoldingGIVG.ItemId.Equals(itemId)){
				EventManager.PowerOfHoldingItemActive();
				AOMAssets.PowerOfHoldingGIVG.Take(1);
			}
			if(AOMAssets.DoomGIVG.ItemId.Equals(itemId)){
				EventManager.DoomItemActive();
				AOMAssets.DoomGIVG.Take(1);
			}
			if(AOMAssets.GuardianShieldGIVG.ItemId.Equals(itemId)){
				// The save comes before ReadGuardianShieldTime, which reads the new value back to
				// set the end time.
				PlayerPrefs.SetString(PP_ITEM_GS_LAST_USE, UnitConverter.ConvertToTimestamp(System.DateTime.Now).ToString());
				ReadGuardianShieldTime();
				AOMAssets.GuardianShieldGIVG.Take(1);
			}

			if(AOMAssets.AnotherWorldKeyGIVG.ItemId.Equals(itemId)){
				AOMAssets.AnotherWorldKeyGIVG.Take(1);
			}
			if(AOMAssets.SchoolKeyGIVG.ItemId.Equals(itemId)){
				AOMAssets.SchoolKeyGIVG.Take(1);
			}
			if(AOMAssets.ForestKeyGIVG.ItemId.Equals(itemId)){
				AOMAssets.ForestKeyGIVG.Take(1);
			}
			if(AOMAssets.SummerKeyGIVG.ItemId.Equals(itemId)){
				AOMAssets.SummerKeyGIVG.Take(1);
			}
		}

		/// <summary>
		/// EnemyCore.ShouldKillHero compares DateTime.Now with this value, so the shield protects
		/// until this time passes.
		/// </summary>
		private DateTime guardianShieldTime;

		public DateTime GuardianShieldTime 
		{
			get{
				return guardianShieldTime;		
			}
		}
	}
}
