using UnityEngine;
using Soomla.Store;

namespace Alritix.AOM
{
	/// <summary>
	/// The game's start, in the loading scene beside the persistent managers: initialises the store,
	/// loads the cloud save, then loads the battle scene.
	/// </summary>
	public class LoadingSceneManager : MonoBehaviour
	{
		void Start()
		{
			SoomlaStore.Initialize(new AOMAssets());
			CloudDataManager.singleton.LoadProgress();
			Application.LoadLevel("MainScene");
		}
	}
}
