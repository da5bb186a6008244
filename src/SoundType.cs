namespace Alritix.AOM
{
	/// <summary>
	/// The sound effects and the background music that SoundManager plays.
	/// </summary>
	public enum SoundType
	{
		bgm,
		ButtonTouch_1,
		PopupShow_1,
		GachaResult,
		EnemySpawn_1,
		BossSpawn_1,
		EnemyDead_1,
		EnemyExplosion,
		SelectGirl_1,
		HandCaress_1,
		LoveLevelUp_1
	}
}
