namespace Alritix.AOM
{
	/// <summary>
	/// What the current wave fights: a normal enemy, a boss of either size, or the treasure chest.
	/// Enemy names the plain monsters of the pool when it adds them by id.
	/// </summary>
	public enum EnemyType
	{
		Normal,
		MiniBoss,
		BigBoss,
		TreasureChest,
		Enemy
	}
}
