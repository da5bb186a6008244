// Cloud save of the game's progress. The service end is a plain stand-in: the "cloud" is the
// local file CloudSave.bytes under Application.persistentDataPath, holding SaveData.ToBytes.
using System.IO;
using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// Loads the cloud save at start, for GameManager to restore once, and writes a snapshot of
	/// the progress when the app loses focus, pauses or quits. Lives in the loading scene and
	/// survives scene loads.
	/// </summary>
	public class CloudDataManager : MonoBehaviour
	{
		#region Fields

		public const string CLOUD_SAVE_FILE = "CloudSave.bytes";

		public static CloudDataManager singleton;

		/// <summary>
		/// True once the cloud save has been read, whether or not there was one.
		/// </summary>
		public bool progressLoaded;

		/// <summary>
		/// Set by GameManager once it has applied CurrentSaveData; snapshots are written only after.
		/// </summary>
		public bool allCloudDataRestored;

		/// <summary>
		/// The progress in the cloud: the loaded save (null when there is none), then each snapshot
		/// written.
		/// </summary>
		public SaveData CurrentSaveData;

		#endregion

		#region ScriptLife cycle

		void Awake()
		{
			singleton = this;
			DontDestroyOnLoad(gameObject);
		}

		void OnApplicationFocus(bool focusStatus)
		{
			if (!focusStatus)
			{
				SaveProgress();
			}
		}

		void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus)
			{
				SaveProgress();
			}
		}

		void OnApplicationQuit()
		{
			SaveProgress();
		}

		#endregion

		#region Public

		/// <summary>
		/// Reads the cloud save into CurrentSaveData; with no file there is nothing to restore.
		/// </summary>
		public void LoadProgress()
		{
			string path = Path.Combine(Application.persistentDataPath, CLOUD_SAVE_FILE);
			if (File.Exists(path))
			{
				CurrentSaveData = SaveData.FromBytes(File.ReadAllBytes(path));
			}
			progressLoaded = true;
		}

		#endregion

		#region Private

		/// <summary>
		/// Fills a fresh SaveData from the live game and writes it to the cloud.
		/// </summary>
		private void SaveProgress()
		{
			if (!allCloudDataRestored)
			{
				return;
			}

			SaveData data = new SaveData();
			data.playerName = PlayerPrefs.GetString("PLAYER_NAME", string.Empty);
			data.golds = AOMStoreInventory.GetGoldBalance();
			data.diamonds = AOMStoreInventory.GetDiamondBalance();
			data.relics = AOMStoreInventory.GetRelicBalance();
			data.stage = EnemyCore.Instance.Stage;
			data.wave = EnemyCore.Instance.Wave;
			data.avatarLevel = AOMAssets.AvatarLevelVG.GetBalance();

			data.UpdateAvatarSkillLevel();
			data.UpdateHerosLevel();
			data.UpdateArtifactLevel();
			data.UpdateGirlStatus();
			data.UpdateAchievementBalance();
			data.UpdateGamePlayState();
			data.UpdatePurchasedItemList();
			bool tutorialCompleted = true;
			for (int i = 1; i <= 9; i++)
			{
				tutorialCompleted &= TutorialManager.Instance.CheckTutorialCompletedById(i);
			}
			if (tutorialCompleted)
			{
				data.UpdateTutorialProgress();
			}

			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, CLOUD_SAVE_FILE), SaveData.ToBytes(data));
			CurrentSaveData = data;
		}

		#endregion
	}
}
