using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// Put on a button that a tutorial step points at. It becomes triggered when the step is
	/// triggered, showing the button's "TutorialNotify_Symbol" child, and removes itself (hiding
	/// the symbol) once the step is completed.
	/// </summary>
	public class TutorialReceiver : MonoBehaviour
	{
		public int tutorialId;
		public bool isTriggered;

		private bool listening;

		public void TutorialEventSetup(int id)
		{
			tutorialId = id;

			if (!listening)
			{
				TutorialManager.Instance.OnTutorialTrigger += OnTutorialTrigger;
				TutorialManager.Instance.OnTutorialComplete += OnTutorialComplete;
				listening = true;
			}
		}

		private void OnDestroy()
		{
			if (listening)
			{
				TutorialManager.Instance.OnTutorialTrigger -= OnTutorialTrigger;
				TutorialManager.Instance.OnTutorialComplete -= OnTutorialComplete;
				listening = false;
			}
		}

		private void OnTutorialTrigger(int id)
		{
			if (id == tutorialId)
			{
				isTriggered = true;
				ShowSymbol(true);
			}
		}

		private void OnTutorialComplete(int id)
		{
			if (id == tutorialId)
			{
				ShowSymbol(false);
				Destroy(this);
			}
		}

		private void ShowSymbol(bool show)
		{
			Transform symbol = transform.FindChild("TutorialNotify_Symbol");
			if (symbol != null)
			{
				symbol.gameObject.SetActive(show);
			}
		}
	}
}
