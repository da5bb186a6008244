using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// The tappable body of an enemy (its child "EnemyBody" with the collider): a tap on it is
	/// the avatar's strike.
	/// </summary>
	public class EnemyBody : MonoBehaviour
	{
		// EnemyPool turns a loaded boss's collider off while it waits hidden; it is on again
		// once the boss is shown.
		private void OnEnable()
		{
			GetComponent<Collider2D>().enabled = true;
		}

		// Sent by GameManager's touch check to every collider under the finger.
		private void OnTap()
		{
			Avatar.instance.TapAttack();
		}
	}
}
