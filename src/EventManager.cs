/*
 * Holds the game's static events and a raising method for each, so a part that changes state calls
 * one method and every listener hears of it. Each raising method checks for subscribers first, so
 * raising an event that no one listens to does nothing. Listeners subscribe and unsubscribe
 * themselves, as Avatar does in Awake and OnDestroy; a static event keeps each subscribed handler
 * and its object reachable until it is removed, so a destroyed listener must unsubscribe.
 */
using System;

namespace Alritix.AOM
{
	#region Handlers
	public delegate void PrestigeHandler();
	/// <summary>
	/// Carries the artifact and its new balance.
	/// </summary>
	public delegate void ArtifactVGBalanceChangeHandler(ArtifactVG vg, int balance);
	public delegate void RefreshSkillItemActivedHandler();
	public delegate void EnemyDieEventHandler();
	#endregion

	/// <summary>
	/// The game's event hub: each part raises the event of what it changed, and the views listen.
	/// </summary>
	public static class EventManager
	{
		#region Events
		public static event Action OnGoldBalanceUpdated;
		public static event Action OnDiamondBalanceUpdated;
		public static event Action OnRelicBalanceUpdated;
		public static event Action OnGoldPriceUpdated;
		public static event Action OnSalvageHandler;
		public static event Action<double> OnArtifactAllDamageBuffTotalChange;
		public static event ArtifactVGBalanceChangeHandler OnArtifactVGBalanceChange;
		public static event Action<LevelUpVG, int> OnLevelUpVGBalanceChange;
		public static event Action<EffectType, double> OnHeroSkillBuffTotalChange;
		public static event Action<EnemyType> OnEnemyTypeChange;
		public static event Action OnEnemyShouldDropRelic;
		public static event PrestigeHandler OnPrestige;
		public static event PrestigeHandler OnPrestigeComplete;
		public static event RefreshSkillItemActivedHandler OnRefreshSkillItemActive;
		public static event Action OnPowerOfHoldingItemActive;
		public static event Action OnDoomItemActive;
		public static event Action OnLanguageChange;
		public static event Action OnGalleryCloseOverlay;
		public static event Action<string> OnGalleryUpdate;
		public static event Action<int> OnGalleryCharacterButtonUpdate;
		public static event Action OnQuickReloadTebleRow;
		public static event Action<bool> OnFairyLeave;
		public static event Action<StatType> OnNewAchievementRecord;
		public static event Action OnNewGalleryReach;
		public static event Action<int, DateTime> OnHeroDead;
		public static event Action<int> OnHeroRevive;
		/// <summary>
		/// CharacterLevelVG sends the hero's item id and its new level, and only for a level above
		/// 0.
		/// </summary>
		public static event Action<string, int> OnHeroLevelUp;
		public static event Action<string, string> OnHeroUnlockSkill;
		#endregion

		#region Raising
		/// <summary>
		/// The null check is what lets a part raise an event before any view has subscribed.
		/// </summary>
		public static void GoldBalanceUpdated() { if (OnGoldBalanceUpdated != null) OnGoldBalanceUpdated(); }
		/// <summary>
		/// GameItemVG.BuyOne raises this after every purchase attempt, also when the player was
		/// short of diamonds and the balance did not change.
		/// </summary>
		public static void DiamondBalanceUpdated() { if (OnDiamondBalanceUpdated != null) OnDiamondBalanceUpdated(); }
		public static void RelicBalanceUpdated() { if (OnRelicBalanceUpdated != null) OnRelicBalanceUpdated(); }
		/// <summary>
		/// CharacterLevelVG raises this on every notified balance set, including a reset to 0, so
		/// the heroes are drawn again.
		/// </summary>
		public static void GoldPriceUpdated() { if (OnGoldPriceUpdated != null) OnGoldPriceUpdated(); }
		public static void SalvageUpdated() { if (OnSalvageHandler != null) OnSalvageHandler(); }
		public static void ArtifactAllDamageBuffTotalChange(double total) { if (OnArtifactAllDamageBuffTotalChange != null) OnArtifactAllDamageBuffTotalChange(total); }
		public static void ArtifactVGBalanceChange(ArtifactVG vg, int balance) { if (OnArtifactVGBalanceChange != null) OnArtifactVGBalanceChange(vg, balance); }
		public static void LevelUpVGBalanceChange(LevelUpVG vg, int balance) { if (OnLevelUpVGBalanceChange != null) OnLevelUpVGBalanceChange(vg, balance); }
		public static void HeroSkillBuffTotalChange(EffectType type, double total) { if (OnHeroSkillBuffTotalChange != null) OnHeroSkillBuffTotalChange(type, total); }
		public static void EnemyTypeChange(EnemyType type) { if (OnEnemyTypeChange != null) OnEnemyTypeChange(type); }
		public static void EnemyShouldDropRelic() { if (OnEnemyShouldDropRelic != null) OnEnemyShouldDropRelic(); }
		public static void Prestige() { if (OnPrestige != null) OnPrestige(); }
		public static void PrestigeComplete() { if (OnPrestigeComplete != null) OnPrestigeComplete(); }
		public static void RefreshSkillItemActive() { if (OnRefreshSkillItemActive != null) OnRefreshSkillItemActive(); }
		/// <summary>
		/// Avatar's handler sets the run to 30 seconds and clears the strike timer, so raising this
		/// again during a run restarts the run from full length.
		/// </summary>
		public static void PowerOfHoldingItemActive() { if (OnPowerOfHoldingItemActive != null) OnPowerOfHoldingItemActive(); }
		/// <summary>
		/// Avatar strikes only when the enemy can be hit, and deals damage equal to the enemy's
		/// current HP.
		/// </summary>
		public static void DoomItemActive() { if (OnDoomItemActive != null) OnDoomItemActive(); }
		public static void ChangeLanguage() { if (OnLanguageChange != null) OnLanguageChange(); }
		/// <summary>A key was bought: the open shop overlay closes.</summary>
		public static void BuyKeyInGallery() { if (OnGalleryCloseOverlay != null) OnGalleryCloseOverlay(); }
		public static void CallGalleryUpdate(string id) { if (OnGalleryUpdate != null) OnGalleryUpdate(id); }
		public static void CallGalleryCharacterButtonUpdate(int id) { if (OnGalleryCharacterButtonUpdate != null) OnGalleryCharacterButtonUpdate(id); }
		public static void QuickReloadTebleRow() { if (OnQuickReloadTebleRow != null) OnQuickReloadTebleRow(); }
		public static void FairyLeave(bool appearing) { if (OnFairyLeave != null) OnFairyLeave(appearing); }
		public static void NewAchievementRecord(StatType type) { if (OnNewAchievementRecord != null) OnNewAchievementRecord(type); }
		/// <summary>
		/// Gallery raises this only when a girl's status changes to Killed from any other status.
		/// RestoreGirlsStatus writes the status straight to PlayerPrefs, so restoring a cloud save
		/// does not raise it.
		/// </summary>
		public static void NewGalleryReach() { if (OnNewGalleryReach != null) OnNewGalleryReach(); }
		public static void HeroDead(int heroIdx, DateTime reviveTime) { if (OnHeroDead != null) OnHeroDead(heroIdx, reviveTime); }
		public static void HeroRevive(int heroIdx) { if (OnHeroRevive != null) OnHeroRevive(heroIdx); }
		public static void HeroLevelUp(string heroId, int level) { if (OnHeroLevelUp != null) OnHeroLevelUp(heroId, level); }
		public static void HeroUnlockSkill(string heroId, string skillId) { if (OnHeroUnlockSkill != null) OnHeroUnlockSkill(heroId, skillId); }
		#endregion
	}
}
