/*
 * Tracks the artifact side of progression: which artifacts the player owns, the relic price of the
 * next random draw, the diamond cost and relic refund of salvaging, and the summed all-damage buff
 * of owned artifacts. Ownership is read fresh from ArtifactAssets.Artifacts on each call, and an
 * artifact counts as owned while its balance is above zero. The lazily created singleton listens
 * for artifact balance changes, recomputes the buff total and announces it through EventManager.
 * Drawn, bought and restored ids are also appended to a comma-separated PlayerPrefs string, and
 * salvage edits that string.
 */
using Soomla.Store;

namespace Alritix.AOM
{
	using UnityEngine;
	using System.Collections;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class ArtifactCore
	{
		/// <summary>
		/// PlayerPrefs key for the id list, stored as "id1,id2," with a comma after every entry.
		/// </summary>
		public const string PP_PURCHASED_AF = "PP_PURCHASED_AF";

		private static ArtifactCore instance;

		#region Artifact pre-caching
		/// <summary>
		/// Sum of AllDamageValue over owned artifacts. It stays 0 until RecalAll runs or an
		/// artifact balance change triggers a recalculation.
		/// </summary>
		private double allDamageBuffTotal;
		#endregion

		#region Singleton

		public static ArtifactCore Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ArtifactCore();
				}

				return instance;
			}
		}

		#endregion

		public double AllDamageBuffTotal
		{
			get
			{
				return allDamageBuffTotal;
			}
		}


		#region Constructor

		private ArtifactCore()
		{
			EventManager.OnArtifactVGBalanceChange += this.OnArtifactVGBalanceChange;
		}
		#endregion

		public void RecalAll()
		{
			this.RecalArtifactAllDamageBuff();
		}
		private void OnArtifactVGBalanceChange(ArtifactVG vg, int lv)
		{
			this.RecalArtifactAllDamageBuff();
		}

		/// <summary>
		/// Rebuilds the total from scratch instead of adjusting it, so an artifact being gained or
		/// lost is reflected the same way.
		/// </summary>
		private void RecalArtifactAllDamageBuff()
		{
			double allDamageBuff = 0.0;

			IList<ArtifactVG> ownedArtifact = this.FindOwnedArtifact();
						for (int i = 0; i < ownedArtifact.Count; i++)
			{
				ArtifactVG avg = ownedArtifact[i];
                allDamageBuff += avg.AllDamageValue;
			}

            this.allDamageBuffTotal = allDamageBuff;
            if (instance != null)
            {
                EventManager.ArtifactAllDamageBuffTotalChange(allDamageBuff);
            }
        }

        public int GachaCost()
        {
            return GachaCost(ArtifactNotOwned());
        }

        /// <summary>
        /// Gives the relics the owned artifacts would have cost if drawn one after another, which
        /// is the sum of the draw cost for i from the owned count down to 1. With 2 owned this is
        /// floor(2 × 1.8225) = 3 plus floor(1.35) = 1, giving 4. With none owned the loop doesn't
        /// run and the result is 0.
        /// </summary>
        public int SpentGachaCost()
        {
            int relicNeeded = 0;
            for (int i = this.FindOwnedArtifact().Count; i > 0; i--)
            {
                relicNeeded += Mathf.FloorToInt(i * Mathf.Pow(1.35f, i));
            }
            return relicNeeded;
        }

        public int SalvageCost(ArtifactVG artifactVG)
        {
            // Takes a fifth of that spending plus the artifact's upgrade spending, rounded, with a
            // floor of 10 diamonds. With 4 spent and no upgrades, round(0.8) = 1, so the cost is
            // 10.
            return Mathf.Max(Mathf.RoundToInt((SpentGachaCost() + artifactVG.SpentCostOnUpgrade()) * 0.2f), 10);
        }

        public int RelicEarnFromSalvage(ArtifactVG artifactVG)
        {
            int ownedCount = ArtifactAssets.Artifacts.Count - ArtifactNotOwned().Count;
            // Refunds 80% of the price of the latest draw (the draw number equals the owned count)
            // plus upgrade spending, rounded down and never below 1. With 3 owned and no upgrades,
            // floor(7 × 0.8) = 5.
            return Mathf.Max(Mathf.FloorToInt((GachaCost(ownedCount) + artifactVG.SpentCostOnUpgrade()) * 0.8f), 1);
        }

        public void Salvage(ArtifactVG artifactVG)
        {
            // Cost and refund are both computed before ResetBalance(0) below. Both read the owned
            // count, which drops by one once this artifact's balance is zero.
            int cost = SalvageCost(artifactVG);
            // Without enough diamonds nothing changes and no events fire.
            if (AOMStoreInventory.GetDiamondBalance() >= cost)
            {
                int earned = RelicEarnFromSalvage(artifactVG);
                this.RemoveAFFromPurchasedList(artifactVG.ItemId);
                artifactVG.ResetBalance(0);
                AOMStoreInventory.TakeDiamond(cost);
                AOMStoreInventory.GiveRelic(earned);
                this.RecalArtifactAllDamageBuff();
                EventManager.DiamondBalanceUpdated();
                EventManager.SalvageUpdated();
                UnityEngine.Analytics.Analytics.CustomEvent("useDiamond", new Dictionary<string, object>
                {
                    {"item", artifactVG.ItemId },
                    {"cost", cost.ToString() }
                });
            }
        }

        private int GachaCost(int drawNumber)
        {
            // Cost of draw n: floor(n × 1.35^n), e.g. 3 gives floor(7.38) = 7.
            return Mathf.FloorToInt(drawNumber * Mathf.Pow(1.35f, drawNumber));
        }

        private int GachaCost(IList<ArtifactVG> artifactNotOwned)
        {
            // The draw number is the owned count plus one. With 10 artifacts and 7 not owned this
            // gives draw 4, which costs floor(4 × 3.3215) = 13.
            int drawNumber = ArtifactAssets.Artifacts.Count - artifactNotOwned.Count + 1;
            return GachaCost(drawNumber);
        }

        public IList<ArtifactVG> FindOwnedArtifact()
        {
            return ArtifactAssets.Artifacts.Where(a => a.GetBalance() > 0).ToList();
        }

        private IList<ArtifactVG> ArtifactNotOwned()
        {
            return ArtifactAssets.Artifacts.Where(a => a.GetBalance() == 0).ToList();
        }

        public bool CanAffordGacha()
        {
            return this.CanAffordGacha(ArtifactNotOwned());
        }

        public bool CanAffordGacha(IList<ArtifactVG> artifactNotOwned)
        {
            // This is false when nothing is left unowned, so Gacha never picks from an empty list.
            return (artifactNotOwned.Count > 0 && GachaCost(artifactNotOwned) <= AOMStoreInventory.GetRelicBalance());
        }

        /// <summary>
        /// Returns null when the draw is unaffordable or everything is owned. Otherwise it picks a
        /// not-owned artifact, charges relics and gives the artifact at balance 1.
        /// </summary>
        public ArtifactVG Gacha()
        {
            ArtifactVG artifact = null;
            IList<ArtifactVG> artifactNotOwned = this.ArtifactNotOwned();
            if (this.CanAffordGacha(artifactNotOwned))
            {
                List<ArtifactVG> selectables = new List<ArtifactVG>();
                selectables.AddRange(artifactNotOwned);
                // With more than three candidates, each of Artifact030, 031 and 032 stays in the
                // pool only with a 25% chance. Random.Range(0, 100) yields 0–99, and 25 of those
                // values are below 25. Removing at most three of four or more candidates always
                // leaves at least one.
                if (selectables.Count > 3)
                {
                    int keepChance = 25;
                    bool keep030 = UnityEngine.Random.Range(0, 100) < keepChance;
                    bool keep031 = UnityEngine.Random.Range(0, 100) < keepChance;
                    bool keep032 = UnityEngine.Random.Range(0, 100) < keepChance;
                    if (!keep030 && selectables.Contains(ArtifactAssets.Artifact030))
                    {
                        selectables.Remove(ArtifactAssets.Artifact030);
                    }
                    if (!keep031 && selectables.Contains(ArtifactAssets.Artifact031))
                    {
                        selectables.Remove(ArtifactAssets.Artifact031);
                    }
                    if (!keep032 && selectables.Contains(ArtifactAssets.Artifact032))
                    {
                        selectables.Remove(ArtifactAssets.Artifact032);
                    }
                }

                int random = UnityEngine.Random.Range(0, selectables.Count);
                artifact = selectables[random];
                PlayerPrefs.SetString(PP_PURCHASED_AF, PlayerPrefs.GetString(PP_PURCHASED_AF, string.Empty) + artifact.ItemId + ",");

                // The price comes from the list taken before Give, so the player pays for this
                // draw and not the next one.
                AOMStoreInventory.TakeRelic(GachaCost(artifactNotOwned));
                EventManager.RelicBalanceUpdated();
                artifact.Give(1);
                GamePlayStatManager.Instance.OwnArtifact(FindOwnedArtifact().Count);
            }
            return artifact;
        }

        /// <summary>
        /// Gives the matching not-owned artifact at MaxLevel; no relics or diamonds are taken here.
        /// Returns null when the id is unknown or already owned.
        /// </summary>
        public ArtifactVG BuySpecifyOne(string id)
        {
            ArtifactVG artifact = null;
            IList<ArtifactVG> artifactNotOwned = ArtifactNotOwned();
            foreach (ArtifactVG a in artifactNotOwned)
            {
                if (a.ItemId == id)
                {
                    artifact = a;
                    PlayerPrefs.SetString(PP_PURCHASED_AF, PlayerPrefs.GetString(PP_PURCHASED_AF, string.Empty) + artifact.ItemId + ",");

                    artifact.Give(artifact.MaxLevel);
                    GamePlayStatManager.Instance.OwnArtifact(FindOwnedArtifact().Count);
                }
            }

            return artifact;
        }

        /// <summary>
        /// Works like BuySpecifyOne but sets the balance directly to lv (default 1) and doesn't
        /// report ownership stats. An owned or unknown id returns null and changes nothing.
        /// </summary>
        public ArtifactVG RestorePurchasedArtifact(string id, int lv = 1)
        {
            ArtifactVG artifact = null;
            IList<ArtifactVG> artifactNotOwned = ArtifactNotOwned();
            foreach (ArtifactVG a in artifactNotOwned)
            {
                if (a.ItemId == id)
                {
                    artifact = a;
                    PlayerPrefs.SetString(PP_PURCHASED_AF, PlayerPrefs.GetString(PP_PURCHASED_AF, string.Empty) + artifact.ItemId + ",");

                    artifact.ResetBalance(lv);
                }
            }

            return artifact;
        }

        public IList<string> PurchasedAFIds()
        {
            IList<string> ids = new List<string>();
            string pp = PlayerPrefs.GetString(PP_PURCHASED_AF, string.Empty);
            // The trailing comma leaves an empty last piece, which the length check drops, so
            // "a,b," yields a and b.
            string[] eachAFs = pp.Split(',');
            foreach (string s in eachAFs)
            {
                if (s != null && s.Length > 0)
                {
                    ids.Add(s);
                }
            }

            return ids;
        }

        private void RemoveAFFromPurchasedList(string itemId)
        {
            string pp = PlayerPrefs.GetString(PP_PURCHASED_AF, string.Empty);
            // Removes every occurrence of the id followed by its comma.
            pp = pp.Replace(itemId + ",", string.Empty);
            PlayerPrefs.SetString(PP_PURCHASED_AF, pp);
        }

    }
}
