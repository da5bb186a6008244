/*
 * Opens the gallery on a killed boss and checks that touch credits refill by elapsed whole hours
 * and again through the rewarded-video overlay.
 */
using System;
using Alritix.AOM.Example;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class CreditTests
	{
		[Fact]
		public void TouchCreditsRefillByTheHourAndByARewardedVideo()
		{
			// 7300 s ago covers two whole hours, 7200 s, taking 2 credits to 4 with 100 s into the
			// next hour, which leaves 58:20 on the timer.
			double twoHoursAgo = Math.Floor(UnitConverter.ConvertToTimestamp(DateTime.Now)) - 7300;
			Game.Start("i\tPP_STAGE\t12\ni\tPP_WAVE\t3\ns\tPLAYER_NAME\tAki\ni\tPP_GALLERY_GIRL_STATUS_001\t2\n" +
				"i\tPP_GALLERY_GIRL_TOUCH_CREDIT\t2\ns\tPP_GALLERY_GIRL_LAST_TOUCH\t" + twoHoursAgo + "\n");
			Game.Wait(3);
			Host.Run("click", "galleryButton");
			Game.Wait(2);
			Host.Run("click", "Boss_001", "SelectCharacter");
			Game.Wait(2);
			Assert.Contains("touchCredit_Text: 4/5", Game.Screen());
			Assert.Contains("touchCreditRecoverTimer_Text: 58:", Game.Screen());
			// The rewarded-video overlay adds the last credit, reaching 5/5.
			Host.Run("click", "CharacterView", "ShowRubAdMenuOverlay");
			Game.Wait(1);
			Assert.Contains("touchCredit_Text: 5/5", Game.Screen());
		}
	}
}
