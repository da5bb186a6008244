using System;
using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// Singleton that keeps which tutorial steps are completed, saved per id in PlayerPrefs.
	/// Triggering a step tells its receivers (the buttons that wait for it); completing it
	/// removes them.
	/// </summary>
	public class TutorialManager
	{
		public const string PP_TUTORIAL_COMPLETED = "PP_TUTORIAL_COMPLETED_";

		/// <summary>
		/// The tutorial steps that have a name; the value is the step id.
		/// </summary>
		public enum TutorialType
		{
			BOSSGALLERAY = 8
		}

		private static TutorialManager instance;

		#region Singleton

		public static TutorialManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new TutorialManager();
				}

				return instance;
			}
		}

		#endregion

		/// <summary>
		/// Raised with the id of a step that is triggered or completed; the receivers of that id
		/// listen to them.
		/// </summary>
		public event Action<int> OnTutorialTrigger;
		public event Action<int> OnTutorialComplete;

		#region Progress

		public bool CheckTutorialCompletedById(int id)
		{
			return PlayerPrefs.GetInt(PP_TUTORIAL_COMPLETED + id, 0) == 1;
		}

		public bool CheckTutorialCompletedById(TutorialType type)
		{
			return CheckTutorialCompletedById((int)type);
		}

		/// <summary>
		/// Starts a step: its receivers become triggered and show their notify symbol.
		/// </summary>
		public void TriggerTutorial(int id)
		{
			if (OnTutorialTrigger != null)
			{
				OnTutorialTrigger(id);
			}
		}

		/// <summary>
		/// Marks a step completed and saves it; its receivers hide their symbol and go.
		/// </summary>
		public void UpdateTutorialProgress(int id)
		{
			PlayerPrefs.SetInt(PP_TUTORIAL_COMPLETED + id, 1);

			if (OnTutorialComplete != null)
			{
				OnTutorialComplete(id);
			}
		}

		#endregion
	}
}
