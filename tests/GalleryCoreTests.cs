/*
 * Checks GalleryCore's touch credits by setting TouchCredit and LastTouch directly. It covers
 * spending a credit, recharging by whole intervals with the remainder carried over, stopping the
 * clock at the maximum, and how artifacts raise that maximum and shorten the interval. Now floors
 * the current timestamp to whole seconds, matching how the tests compare LastTouch.
 */
using System;
using UnityEngine;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class GalleryCoreTests
	{
		static double Now()
		{
			return Math.Floor(UnitConverter.ConvertToTimestamp(DateTime.Now));
		}

		static GalleryCore Start(string prefs)
		{
			Game.Start(prefs + "s\tPLAYER_NAME\tAki\n");
			Game.Wait(1);
			return GalleryCore.Instance;
		}

		[Fact]
		public void ATouchSpendsACreditAndStartsTheClockOnlyWhenItWasStoppedAndNoneIsSpentAtZero()
		{
			GalleryCore g = Start("i\tPP_GALLERY_GIRL_TOUCH_CREDIT\t1\n");
			// Spending the only credit starts the clock at about now and blocks further touches.
			g.Touch();
			Assert.Equal(0, g.TouchCredit);
			Assert.InRange(g.LastTouch, Now() - 2, Now() + 2);
			Assert.False(g.CanTouch());
			// The clock runs from 1000 s ago and one credit is added; the first touch spends it,
			// the second finds zero and spends nothing, and LastTouch stays at the running clock.
			g.LastTouch = Now() - 1000;
			g.RechargingTouchCredit(1);
			g.Touch();
			g.Touch();
			Assert.Equal((0, Now() - 1000), (g.TouchCredit, g.LastTouch));
		}

		[Fact]
		public void RechargeCreditsWholeIntervalsCarriesThePartOverAndStopsTheClockAtTheMax()
		{
			GalleryCore g = Start("i\tPP_GALLERY_GIRL_TOUCH_CREDIT\t1\n");
			// 8000 s covers two whole 3600 s intervals, taking 1 to 3 and moving LastTouch on by
			// 7200; 800 s into the next leaves 2800 s, shown as 46:40.
			double start = Now() - 8000;
			g.LastTouch = start;
			string left = g.RecalTouchCredit();
			Assert.Equal((3, start + 7200), (g.TouchCredit, g.LastTouch));
			Assert.StartsWith("46:", left);
			// From 4, one interval reaches the maximum of 5, so the clock stops at 0, saved as
			// "0".
			g.TouchCredit = 4;
			g.LastTouch = start;
			g.RecalTouchCredit();
			Assert.Equal((5, 0.0), (g.TouchCredit, g.LastTouch));
			Assert.Equal("0", PlayerPrefs.GetString("PP_GALLERY_GIRL_LAST_TOUCH"));
		}

		[Fact]
		public void ArtifactsRaiseTheMaxAndShortenTheRechargeAndAGiftIsClampedToTheMax()
		{
			GalleryCore g = Start("i\tPP_GALLERY_GIRL_TOUCH_CREDIT\t2\ns\titem.AR031.balance\t3\ns\titem.AR030.balance\t5\ns\tPP_GALLERY_GIRL_LAST_TOUCH\t" + (Now() - 100) + "\n");
			// The artifacts raise the maximum to 8 and cut the interval to 2700 s; a gift of 10
			// clamps to 8 and stops the clock.
			Assert.Equal((8, 2700), (g.MaxTouchCredit, g.CreditRechargeTime));
			g.RechargingTouchCredit(10);
			Assert.Equal((8, 0.0), (g.TouchCredit, g.LastTouch));
		}
	}
}
