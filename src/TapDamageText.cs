using UnityEngine;
using UnityEngine.UI;

namespace Alritix.AOM
{
	/// <summary>
	/// A pooled damage number: it rises from the enemy and hides itself, which frees it for the
	/// pool.
	/// </summary>
	public class TapDamageText : MonoBehaviour
	{
		private const float LIFE_TIME = 0.8f;
		private const float RISE_SPEED = 150f;
		private const float SPREAD = 60f;

		public Text textObject;

		private float timer;

		private void Update()
		{
			timer += Time.deltaTime;
			transform.Translate(0, RISE_SPEED * Time.deltaTime, 0);

			if (timer >= LIFE_TIME)
			{
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Places the number at a random spot over the enemy; the caller then activates it.
		/// </summary>
		public void Spawn()
		{
			timer = 0;
			transform.localPosition = new Vector3(UnityEngine.Random.Range(-SPREAD, SPREAD), 0, 0);
		}
	}
}
