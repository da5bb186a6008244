using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// A pooled heart of the rubbing view: it flies from the hand to the intimacy level, bumps
	/// the point counter there and hides, which frees it for the pool.
	/// </summary>
	public class HeartEffectObj : MonoBehaviour
	{
		private const float FLY_TIME = 0.6f;

		private Vector3 startPos;
		private Vector3 targetPos;
		private BossCharacterViewController view;
		private float timer;

		private void Update()
		{
			timer += Time.deltaTime;
			transform.position = Vector3.Lerp(startPos, targetPos, timer / FLY_TIME);

			if (timer >= FLY_TIME)
			{
				view.pointIncrease_Animator.Play("PointIncrease", 0, 0f);
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Starts the flight from the view's hand cursor to target; the caller then activates it.
		/// </summary>
		public void Spawn(Vector3 target, BossCharacterViewController view)
		{
			this.view = view;
			startPos = view.handCursor.transform.position;
			targetPos = target;
			timer = 0;
			transform.position = startPos;
		}
	}
}
