/*
 * Switches the language to Japanese from the settings menu and checks that titles are translated
 * and set in a font named ja. It also checks that the choice still holds after a restart.
 */
using System.Linq;
using Alritix.AOM.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class LanguageTests
	{
		[Fact]
		public void ChosenLanguageChangesTextsAndFontsAndIsKept()
		{
			Game.Start("i\tPP_STAGE\t12\ni\tPP_WAVE\t3\ns\tPLAYER_NAME\tAki\n");
			Game.Wait(3);
			Host.Run("click", "settingButton");
			Host.Run("click", "languageButton");
			Host.Run("click", "ja");
			Assert.Contains("LanguageMenuView(Clone)/title: 言語", Game.Screen());
			// Matching the parent name as well picks the language menu's title out of objects that
			// share the name title.
			Text title = EngineHost.AllObjects().First(o => o.name == "title" && o.transform.parent.name == "LanguageMenuView(Clone)").GetComponent<Text>();
			Assert.Equal("ja", title.font.name);

			// The settings title is still Japanese after the restart, so the choice was saved.
			Game.Restart();
			Game.Wait(3);
			Host.Run("click", "settingButton");
			Assert.Contains("SettingMainMenuView(Clone)/title: 設定", Game.Screen());
		}
	}
}
