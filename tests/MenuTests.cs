/*
 * Walks through the settings menu. It toggles music and sound, renames the player, and opens the
 * referral, achievement and Facebook views. Share and leaderboard are checked through the output
 * they print.
 */
using System;
using Alritix.AOM.Example;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class MenuTests
	{
		[Fact]
		public void SettingMenuSwitchesSoundRenamesSharesAndOpensTheMenus()
		{
			Game.Start("i\tPP_STAGE\t12\ni\tPP_WAVE\t3\ns\tPLAYER_NAME\tAki\n");
			Game.Wait(3);
			Host.Run("click", "settingButton");
			Host.Run("click", "musicButton");
			Host.Run("click", "soundButton");
			Host.Run("click", "nameButton");
			Host.Run("click", "nameField", "set_text", "Mika");
			Host.Run("click", "confirmButton");
			Host.Run("click", "referralButton");
			Host.Run("click", "achievementButton");
			Host.Run("click", "facebookButton");
			string screen = Game.Screen();
			Assert.Contains("musicButton/label: OFF", screen);
			Assert.Contains("soundButton/label: OFF", screen);
			// The pattern also fixes the order of the three views in the screen dump: referral,
			// then achievement, then Facebook.
			Assert.Matches(@"ReferralMenuView\(Clone\)/user_id: \w+(.|\n)*AchievementMenuView\(Clone\)/title(.|\n)*FacebookInvitationMenuView\(Clone\)/title", screen);

			// Game.Printed returns what the two enclosed clicks print, so the checks below see
			// only their output.
			string log = Game.Printed(() =>
			{
				Host.Run("click", "shareButton");
				Host.Run("click", "leaderBoardButton");
			});
			// The leaderboard shows the new name, so the rename took effect before it.
			Assert.Matches(@"NativeShare: (.|\n)*USER_ID=\w+(.|\n)*leaderboard shown: Mika", log);
		}
	}
}
