/*
 * Pins the offline gold rules with timestamps written into prefs. It checks how long a player must
 * be away, the cap on the gold drop, and the local notifications. These are scheduled when focus
 * is lost and cancelled when it returns.
 */
using System;
using UnityEngine;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class OfflineGoldRuleTests
	{
		/// <summary>
		/// Gives the current timestamp less the given seconds, as text ready to be stored in a
		/// string pref.
		/// </summary>
		static string SecondsAgo(double seconds)
		{
			return (UnitConverter.ConvertToTimestamp(DateTime.Now) - seconds).ToString();
		}

		[Fact]
		public void OfflineGoldNeedsMoreThanTwentySecondsAwayAndStopsGrowingAfterSixHours()
		{
			Game.Start("s\titem.HE1.balance\t100\ns\tPLAYER_NAME\tAki\ns\t" + OfflineGoldManager.LAST_ACTIVE_TIME + "\t" + SecondsAgo(15) + "\n");
			Game.Wait(1);
			// 15 s away is too short for offline gold.
			Assert.False(OfflineGoldManager.instance.CheckOfflineGold());
			// Six and nine hours both give 21580, so the drop has stopped growing by six hours.
			Assert.Equal(21580, Formulas.OfflineGoldDrop(6 * 3600, 1));
			Assert.Equal(21580, Formulas.OfflineGoldDrop(9 * 3600, 1));
			PlayerPrefs.SetString(OfflineGoldManager.LAST_ACTIVE_TIME, SecondsAgo(30));
			// 30 s away is enough, which places the limit between 15 s and 30 s.
			Assert.True(OfflineGoldManager.instance.CheckOfflineGold());
		}

		[Fact]
		public void LosingFocusSchedulesThreeHoursOfGoldAndTheTimeToFullRubCreditsAndRegainingItCancelsThem()
		{
			Game.Start("s\titem.HE1.balance\t100\ns\tPLAYER_NAME\tAki\ni\tPP_GALLERY_GIRL_TOUCH_CREDIT\t2\ns\tPP_GALLERY_GIRL_LAST_TOUCH\t" + SecondsAgo(19.5) + "\n");
			Game.Wait(1);
			string printed = Game.Printed(() => EngineHost.Focus(false));
			// The first notification is due after three hours, 10800 s.
			Assert.Contains("#1 in 10800 s", printed);
			// Three credits of an hour less the 19.5 s already run, and the wall clock's own seconds since.
			Assert.Matches(@"#2 in 107(7\d|80) s", printed);
			// The predicted gold equals the drop for those same 10800 s.
			Assert.Equal(Formulas.OfflineGoldDrop(10800, 1), OfflineGoldManager.instance.predictOfflineGoldAmount);
			Assert.EndsWith("LocalNotification: none scheduled", Game.Printed(() => EngineHost.Focus(true)).Trim());
			// Regaining focus also resets the stored rub notification id to 0.
			Assert.Equal(0, PlayerPrefs.GetInt("CURRENT_MAX_RUB_QUOTA_NOTIFICATION_ID"));
		}
	}
}
