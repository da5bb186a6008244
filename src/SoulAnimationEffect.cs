using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// The soul that leaves a killed boss: Wake shows it for its animation, EndEffect hides it.
	/// </summary>
	public class SoulAnimationEffect : MonoBehaviour
	{
		private const float EFFECT_TIME = 2.0f;

		private float timer;

		private void Update()
		{
			timer += Time.deltaTime;
			if (timer >= EFFECT_TIME)
			{
				EndEffect();
			}
		}

		/// <summary>
		/// Shows the soul and plays its animation from the start.
		/// </summary>
		public void Wake()
		{
			timer = 0;
			gameObject.SetActive(true);
			GetComponent<Animator>().Play("Soul", 0, 0f);
		}

		/// <summary>
		/// Hides the soul.
		/// </summary>
		public void EndEffect()
		{
			gameObject.SetActive(false);
		}
	}
}
