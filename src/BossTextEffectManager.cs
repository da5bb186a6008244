using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// The banner texts of boss fights: 1 a mini-boss appears, 2 the mini-boss fight is lost,
	/// 3 a boss appears, 4 the boss fight is lost. Each shows for a while and hides.
	/// </summary>
	public class BossTextEffectManager : MonoBehaviour
	{
		private const float SHOW_TIME = 2.0f;

		/// <summary>
		/// The banners, effects[0] for effect 1 and so on.
		/// </summary>
		public GameObject[] effects;

		private float showTimer;

		private void Update()
		{
			if (showTimer > 0)
			{
				showTimer -= Time.deltaTime;
				if (showTimer <= 0)
				{
					HideAll();
				}
			}
		}

		/// <summary>
		/// Shows banner effect (1 to 4) in place of any other.
		/// </summary>
		public void EffectPlay(int effect)
		{
			HideAll();
			effects[effect - 1].SetActive(true);
			showTimer = SHOW_TIME;
		}

		private void HideAll()
		{
			for (int i = 0; i < effects.Length; i++)
			{
				effects[i].SetActive(false);
			}
		}
	}
}
