namespace Alritix.AOM
{
	/// <summary>
	/// How far the player has come with a boss girl. SaveData stores it as its int value, so a
	/// missing entry (0) reads as not revealed.
	/// </summary>
	public enum MonsterGirlStatus
	{
		NotReveal = 0,
		Showed = 1,
		Killed = 2
	}
}
