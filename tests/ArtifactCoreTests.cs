/*
 * Drives ArtifactCore through games started from prefs text and checks four things: the artifact
 * draw's price and odds, salvage cost and refund, and buying or restoring a single artifact. Each
 * test seeds balances and the purchased-id list through prefs lines, starts a fresh game, then
 * calls ArtifactCore.Instance directly. Results are read back through artifact balances, the store
 * inventory's relic and diamond balances, and PurchasedAFIds, whose order follows the
 * comma-separated purchased-id prefs value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class ArtifactCoreTests
	{
		/// <summary>
		/// First throws when no artifact in ArtifactAssets.Artifacts has this id, so a mistyped id
		/// fails the test at once.
		/// </summary>
		static ArtifactVG Artifact(string id)
		{
			return ArtifactAssets.Artifacts.First(a => a.ItemId == id);
		}

		/// <summary>
		/// Every game here gets a player name line appended to its prefs, and the one-second wait
		/// runs the host's steps before any check.
		/// </summary>
		static void Start(string prefs)
		{
			Game.Start(prefs + "s\tPLAYER_NAME\tAki\n");
			Game.Wait(1);
		}

		[Fact]
		public void TheNextDrawCostsMoreForEachOwnedArtifactAndIsPaidAtThePreDrawPrice()
		{
			Start("s\titem.AR001.balance\t1\ns\titem.AR002.balance\t1\ns\tcurrency.currency_relic.balance\t6\ns\tPP_PURCHASED_AF\tAR002,AR001,\n");
			ArtifactCore core = ArtifactCore.Instance;
			// With two artifacts owned, the next draw is priced at 7 relics and the spend so far
			// is 4; six relics are one short, so Gacha returns null.
			Assert.Equal((7, 4, false), (core.GachaCost(), core.SpentGachaCost(), core.CanAffordGacha()));
			Assert.Null(core.Gacha());
			// One more relic makes exactly 7; the draw takes all of them and appends the new id
			// after the two already purchased.
			AOMStoreInventory.GiveRelic(1);
			ArtifactVG drawn = core.Gacha();
			Assert.Equal(1, drawn.GetBalance());
			Assert.Equal(0, AOMStoreInventory.GetRelicBalance());
			Assert.Equal(new[] { "AR002", "AR001", drawn.ItemId }, core.PurchasedAFIds());
			// The spend grows by the 7 actually paid, 4 + 7 = 11, not by the higher price a third
			// owned artifact sets.
			Assert.Equal(11, core.SpentGachaCost());
		}

		[Fact]
		public void TheLastThreeArtifactsAreRareWhileOthersRemainAndNothingIsDrawnOnceAllAreOwned()
		{
			// A relic balance large enough that none of the 200 draws can fail for lack of relics.
			Start("s\tcurrency.currency_relic.balance\t100000000\n");
			string[] rare = { "AR030", "AR031", "AR032" };
			// Owning every artifact except AR001 and the three rare ones leaves exactly four
			// candidates for each draw.
			foreach (ArtifactVG a in ArtifactAssets.Artifacts.Where(a => a.ItemId != "AR001" && !rare.Contains(a.ItemId)))
			{
				a.ResetBalance(1);
			}
			// Seeding the engine's random source makes the draw counts repeatable, so the ranges
			// below hold.
			EngineHost.Seed(3);
			Dictionary<string, int> drawn = new Dictionary<string, int>();
			for (int i = 0; i < 200; i++)
			{
				ArtifactVG a = ArtifactCore.Instance.Gacha();
				drawn[a.ItemId] = (drawn.ContainsKey(a.ItemId) ? drawn[a.ItemId] : 0) + 1;
				// Dropping the drawn artifact's balance back to 0 keeps all four candidates
				// drawable on the next pass.
				a.ResetBalance(0);
			}
			Assert.InRange(drawn["AR001"], 110, 170);
			Assert.All(rare, id => Assert.InRange(drawn[id], 5, 40));
			// With AR001 owned too, only the rare ones remain, so the draw must land on one of
			// them.
			Artifact("AR001").ResetBalance(1);
			ArtifactVG last = ArtifactCore.Instance.Gacha();
			Assert.Contains(last.ItemId, rare);
			ArtifactCore.Instance.BuySpecifyOne("AR030");
			ArtifactCore.Instance.BuySpecifyOne("AR031");
			ArtifactCore.Instance.BuySpecifyOne("AR032");
			// Once every artifact is owned, Gacha returns null and must leave this relic balance
			// untouched.
			int relics = AOMStoreInventory.GetRelicBalance();
			Assert.Null(ArtifactCore.Instance.Gacha());
			Assert.Equal(relics, AOMStoreInventory.GetRelicBalance());
		}

		[Fact]
		public void SalvageCostsATenDiamondMinimumOrAFifthOfTheSpendAndRefundsFourFifthsOfTheLastDrawAndUpgrades()
		{
			Start("s\titem.AR001.balance\t10\ns\titem.AR002.balance\t1\ns\tcurrency.currency_diamond.balance\t28\ns\tPP_PURCHASED_AF\tAR002,AR001,\n");
			ArtifactCore core = ArtifactCore.Instance;
			ArtifactVG af1 = Artifact("AR001");
			// AR002 at level 1 hits the 10-diamond floor, while AR001 at level 10 costs 29
			// diamonds and would refund 116 relics.
			Assert.Equal((10, 29, 116), (core.SalvageCost(Artifact("AR002")), core.SalvageCost(af1), core.RelicEarnFromSalvage(af1)));
			// 28 diamonds are one short of 29, so this salvage changes neither the level nor the
			// diamonds.
			core.Salvage(af1);
			Assert.Equal((10, 28), (af1.GetBalance(), AOMStoreInventory.GetDiamondBalance()));
			AOMStoreInventory.GiveDiamond(1);
			// With 29 diamonds the salvage takes all of them, pays the 116 relics, and removes
			// AR001 from the purchased list.
			core.Salvage(af1);
			Assert.Equal((0, 0, 116), (af1.GetBalance(), AOMStoreInventory.GetDiamondBalance(), AOMStoreInventory.GetRelicBalance()));
			Assert.Equal(new[] { "AR002" }, core.PurchasedAFIds());
		}

		[Fact]
		public void ABoughtArtifactComesAtMaxLevelForFreeAndARestoredOneAtItsLevelButNeitherWhenOwnedOrUnknown()
		{
			Start("s\titem.AR002.balance\t2\n");
			ArtifactCore core = ArtifactCore.Instance;
			// A bought artifact arrives at level 5 and costs no relics, as the zero relic balance
			// checked later shows.
			Assert.Equal(5, core.BuySpecifyOne("AR030").GetBalance());
			// Buying an already owned artifact, or an id no artifact has, returns null.
			Assert.Null(core.BuySpecifyOne("AR030"));
			Assert.Null(core.BuySpecifyOne("AR999"));
			// A restore keeps the given level, 4; for the already owned AR002 it returns null and
			// leaves its level at 2.
			Assert.Equal(4, core.RestorePurchasedArtifact("AR001", 4).GetBalance());
			Assert.Null(core.RestorePurchasedArtifact("AR002", 7));
			Assert.Equal(2, Artifact("AR002").GetBalance());
			Assert.Equal(0, AOMStoreInventory.GetRelicBalance());
			// The purchased list records the buy and the restore in call order.
			Assert.Equal(new[] { "AR030", "AR001" }, core.PurchasedAFIds());
		}
	}
}
