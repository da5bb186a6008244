/*
 * Plays to stage 12 with 40 diamonds, moves its cloud save into a folder without prefs and
 * restarts there, expecting stage and diamonds restored; the settings reset must then give stage 1
 * and no diamonds, even after another restart.
 */
using System;
using System.IO;
using Alritix.AOM.Example;
using UnityEngine;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class CloudSaveTests
	{
		[Fact]
		public void CloudSaveIsRestoredOnAFreshStartAndResetGameWipesIt()
		{
			Game.Start("i\tPP_STAGE\t12\ni\tPP_WAVE\t3\ns\tPLAYER_NAME\tAki\n");
			Game.Wait(3);
			Host.Run("click", "AOMStoreInventory", "GiveDiamond", "40");
			Host.Run("focus", "off");
			SaveData save = SaveData.FromBytes(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, CloudDataManager.CLOUD_SAVE_FILE)));

			// Another device: no prefs, only the cloud save beside them, as a version before the last achievement wrote it.
			save.achievementList.RemoveAt(save.achievementList.Count - 1);
			string cloud = Path.Combine(Path.GetTempPath(), "aom-tests", Guid.NewGuid().ToString("N"), CloudDataManager.CLOUD_SAVE_FILE);
			Directory.CreateDirectory(Path.GetDirectoryName(cloud));
			File.WriteAllBytes(cloud, SaveData.ToBytes(save));
			// Quits the running game, saving its prefs, and starts on a prefs file not yet written
			// in the cloud save's folder.
			Game.Restart(Path.Combine(Path.GetDirectoryName(cloud), "game.prefs"));
			Game.Wait(3);
			string screen = Game.Screen();
			Assert.Contains("currentStageText: 12", screen);
			Assert.Contains("diamondBalance: 40", screen);

			Host.Run("click", "settingButton");
			Host.Run("click", "resetButton");
			Game.Wait(3);
			screen = Game.Screen();
			// The newline keeps stage 12 from passing, since "currentStageText: 12" also contains
			// "currentStageText: 1".
			Assert.Contains("currentStageText: 1\n", screen);
			Assert.Contains("currentWaveText: 0 / 10", screen);
			Assert.Contains("enemyHPText: 29 HP", screen);
			Assert.Contains("diamondBalance: 0", screen);
			Assert.Contains("StoryIntroView(Clone)/title", screen);

			// The next start, the cloud save kept, is a new game too.
			Game.Restart();
			// Given no file, Restart reuses the same prefs file, which the cloud save still lies
			// beside.
			Game.Wait(3);
			Assert.Contains("currentStageText: 1\n", Game.Screen());
		}
	}
}
