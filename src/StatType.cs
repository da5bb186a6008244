namespace Alritix.AOM
{
	/// <summary>
	/// The game play statistics that GamePlayStatManager keeps and the achievements count.
	/// </summary>
	public enum StatType
	{
		InviteFriends,
		ReachHighestStage,
		CollectRelic,
		Tap,
		CollectGold,
		KillMonster,
		OwnArtifact,
		ReachHeroDPS,
		KillBoss,
		Prestige,
		LostGoldFromPrestoge,
		LevelUpHeroTimes,
		OpenChest,
		GetFairyPresent,
		UseJumpAttack,
		GetCriticalHit,
		FirstPlayTime,
		PlayingDuration,
		CurrentTotalHeroLevel,
		CurrentTapChance,
		CurrentDPSMultiplier,
		CurrentCriticalHitMultiplier,
		CurrentTotalGoldMultiplier,
		LastPrestigeTime
	}
}
