/*
 * Plays the artifact screens through Host.Run clicks and reads the printed screen text and cell
 * image colors. It covers a drawn artifact's result view and list cell, salvage through the
 * confirm dialog, and one artifact's effect text.
 */
using System.Linq;
using Alritix.AOM.Example;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class ArtifactTests
	{
		/// <summary>
		/// The red channel of the Image on the last object named after the cell serves as its light
		/// level; a drawn artifact's cell reads 1 and a salvaged one 0.3.
		/// </summary>
		static float Lit(string cell)
		{
			return EngineHost.AllObjects().Last(o => o.name == cell).GetComponent<Image>().color.r;
		}

		[Fact]
		public void DrawnArtifactShowsItsResultAndLightsItsCellThenSalvageAfterConfirmRefundsRelics()
		{
			Game.Start("s\tPLAYER_NAME\tAki\ns\tcurrency.currency_relic.balance\t10\ns\tcurrency.currency_diamond.balance\t100\n");
			Game.Wait(3);
			// With 10 relics and no artifacts owned, the draw is expected to succeed.
			string id = ArtifactCore.Instance.Gacha().ItemId;
			// The result view shows a key first and then the artifact.
			Host.Run("click", "MoetifactGachaResultMenuView", "SetMoetifactItemId", "key_another_world");
			Host.Run("click", "MoetifactGachaResultMenuView", "InitView");
			Host.Run("click", "MoetifactGachaResultMenuView", "SetMoetifactItemId", id);
			Host.Run("click", "MoetifactGachaResultMenuView", "InitView");
			Assert.Contains("mfName: " + LanguageManager.Instance.GetTextValue(id + "_name"), Game.Screen());
			Host.Run("click", "MoetifactListMenuView", "InitView");
			Assert.Equal(1f, Lit(id));
			Host.Run("click", id, "OpenArtifactMenu");
			Host.Run("click", "salvageBtn");
			Host.Run("click", "confirmButton");
			// Relics read 10 again after salvage, so the refund matches what the draw took from
			// the starting 10.
			Assert.Contains("relicBalance: 10", Game.Screen());
			Assert.Equal(0.3f, Lit(id));
		}

		[Fact]
		public void ThePiggyBankSaysItRaisesAllGold()
		{
			Game.Start("s\tPLAYER_NAME\tAki\ns\titem.AR020.balance\t1\n");
			Game.Wait(3);
			Host.Run("click", "MoetifactListMenuView", "InitView");
			Host.Run("click", "AR020", "OpenArtifactMenu");
			Assert.Contains("currentEffectValue: All gold +", Game.Screen());
		}
	}
}
