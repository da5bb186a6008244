using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// The treasure fairy: it flies across the battle, and a tap on it gives a present, gold worth
	/// some kills or a short Shadow Clone. A fairy of a Make It Rain group always brings gold, and
	/// only a lone fairy tells GameManager that it has left.
	/// </summary>
	public class TreasureController : MonoBehaviour
	{
		private const float FLY_TIME = 10.0f;
		private const float SHADOW_CLONE_CHANCE = 30.0f;
		private const double GOLD_KILLS = 10;

		/// <summary>
		/// The ends of the flight path.
		/// </summary>
		public Vector3 startPosition;
		public Vector3 endPosition;

		/// <summary>
		/// Set by TreasureGroupController for the fairies of its group.
		/// </summary>
		public bool inGroup;

		private float flyTimer;
		private bool flying;

		private void Update()
		{
			if (flying)
			{
				flyTimer += Time.deltaTime;
				transform.position = Vector3.Lerp(startPosition, endPosition, flyTimer / FLY_TIME);

				if (flyTimer >= FLY_TIME)
				{
					Leave();
				}
			}
		}

		/// <summary>
		/// The fairy appears at the start of its path and flies by.
		/// </summary>
		public void FairyStart()
		{
			flyTimer = 0;
			flying = true;
			transform.position = startPosition;
			gameObject.SetActive(true);
		}

		// Sent by GameManager's touch check to every collider under the finger.
		private void OnTap()
		{
			if (flying)
			{
				GivePresent();
				Leave();
			}
		}

		private void GivePresent()
		{
			GamePlayStatManager.Instance.GetFairyPresent();

			// A fairy clone is not given over a running clone, whose time it would cut short.
			if (!inGroup && UnityEngine.Random.Range(0.0f, 100.0f) < SHADOW_CLONE_CHANCE && AvatarSkillCore.Instance.ShadowCloneRemainDuration() <= 0)
			{
				AvatarSkillCore.Instance.ActivateShadowClone(true);
			}
			else
			{
				GameManager.instance.goldPool.GetComponent<GoldPool>().GoldDrop(GoldDropCore.Instance.CurrentEnemyGoldDrop() * GOLD_KILLS);
			}
		}

		private void Leave()
		{
			flying = false;
			gameObject.SetActive(false);

			if (!inGroup)
			{
				EventManager.FairyLeave(false);
			}
		}
	}
}
