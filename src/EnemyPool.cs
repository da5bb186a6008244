/*
 * Loads the single enemy on screen from asset bundles and releases it again. GetEnemyWithType
 * picks one of four: a big boss, by comparing the stage with each boss's break levels; a random
 * mini boss; the treasure chest at index 0; or a random regular enemy. It loads the choice
 * asynchronously through AssetBundleLoader, parents it under this object, stores it in
 * currentEnemy and then calls back. The Remove methods release the loaded asset and destroy the
 * object. KeyUnlock appends further bosses and mini bosses, whose break levels come from
 * PlayerPrefs or the AddBreakLevels table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alritix.AOM
{
	public class EnemyPool : MonoBehaviour
	{
		[Serializable]
		public class Boss
		{
			public string bossId;

			public GameObject boss;

			/// <summary>
			/// Stages at which the boss appears, one per break index; the index matched in
			/// GetEnemyWithType becomes Enemy.breakLevel.
			/// </summary>
			public int[] breakLevel;
		}

		[Serializable]
		public class MiniBoss
		{
			public string miniBossId;

			public GameObject miniBoss;
		}

		public List<EnemyPool.Boss> bosses;

		public List<EnemyPool.MiniBoss> miniBosses;

		public GameObject currentEnemy;

		/// <summary>
		/// Regular enemies are drawn from indexes 1 to totalEnemies - 1, so the default 19 gives
		/// Enemy_001 to Enemy_018; index 0 is the treasure chest.
		/// </summary>
		public int totalEnemies = 19;

		public Vector3 bossScale;

		public Vector3 miniBossScale;

		public Vector3 treasureChestScale;

		public Vector3 enemyScale;

		public GameObject moetanDead_effect;

		public GameObject[] enemyDead_effects;

		public void InitDeadEffect()
		{
			this.moetanDead_effect = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Monster/Prefab/Boss/soul_effect"));
			// The three explosions are built only when the soul effect was created; Enemy.Die
			// activates the first inactive one.
			if (this.moetanDead_effect != null)
			{
				this.moetanDead_effect.transform.SetParent(base.transform, false);
				this.moetanDead_effect.GetComponent<SoulAnimationEffect>().EndEffect();
				this.enemyDead_effects = new GameObject[3];
				for (int i = 0; i < this.enemyDead_effects.Length; i++)
				{
					this.enemyDead_effects[i] = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Monster/Prefab/Enemy/enemy_explosion02"));
					this.enemyDead_effects[i].transform.SetParent(base.transform, false);
					this.enemyDead_effects[i].SetActive(false);
				}
			}
		}

		public void LoadMoetanById(string bossId, bool isGallary, Action successCallback)
		{
			// If no entry matches bossId, index stays 0 and the loaded object is stored in the
			// first entry.
			int index = 0;
			for (int i = 0; i < this.bosses.Count; i++)
			{
				if (this.bosses[i].bossId == bossId)
				{
					index = i;
					break;
				}
			}
			Action bossSuccessCallback = delegate
			{
				// Reads the loader's last loaded object when the callback runs; successCallback is
				// skipped when that object is null.
				this.bosses[index].boss = AssetBundleLoader.LoadedAssetObj;
				if (this.bosses[index].boss != null)
				{
					// Naming the object after bossId lets Enemy strip "Boss_" for its gallery id
					// and build its localization key.
					this.bosses[index].boss.name = this.bosses[index].bossId;
					this.bosses[index].boss.transform.SetParent(base.transform, false);
					// Gallery display keeps the boss active with a live collider; in play it
					// starts inactive with the EnemyBody collider off.
					if (!isGallary)
					{
						this.bosses[index].boss.SetActive(false);
						this.bosses[index].boss.transform.FindChild("EnemyBody").gameObject.GetComponent<PolygonCollider2D>().enabled = false;
					}
					this.currentEnemy = this.bosses[index].boss;
					successCallback();
				}
			};
			// The bundle is chosen by the numeric part of the id, so "Boss_012" gives 12.
			AssetBundleLoader.Instance.LoadAsset(AOMAssetBundlesConstant.MoetanBundleNameById(int.Parse(bossId.Replace("Boss_", string.Empty))), bossId, bossSuccessCallback);
		}

		public void RemoveBossById(string bossId)
		{
			for (int i = 0; i < this.bosses.Count; i++)
			{
				// Only the first matching loaded boss is removed; entries whose boss is already
				// null are skipped.
				if (this.bosses[i].bossId == bossId && this.bosses[i].boss != null)
				{
					AssetBundleLoader.Instance.RemoveLoadedAsset();
					UnityEngine.Object.Destroy(this.bosses[i].boss);
					this.bosses[i].boss = null;
					this.currentEnemy = null;
					break;
				}
			}
		}

		/// <summary>
		/// Same as RemoveBossById but by list position; an out-of-range index throws.
		/// </summary>
		public void RemoveBossByIndex(int index)
		{
			if (this.bosses[index].boss != null)
			{
				AssetBundleLoader.Instance.RemoveLoadedAsset();
				UnityEngine.Object.Destroy(this.bosses[index].boss);
				this.bosses[index].boss = null;
				this.currentEnemy = null;
			}
		}

		public void LoadMiniMoetanByIndex(int index, Action successCallback)
		{
			Action miniBossSuccessCallback = delegate
			{
				this.miniBosses[index].miniBoss = AssetBundleLoader.LoadedAssetObj;
				if (this.miniBosses[index].miniBoss != null)
				{
					// RemoveMiniBossById matches on this object name, not on miniBossId.
					this.miniBosses[index].miniBoss.name = this.miniBosses[index].miniBoss.name.Replace("(Clone)", string.Empty);
					this.miniBosses[index].miniBoss.transform.SetParent(base.transform, false);
					this.miniBosses[index].miniBoss.SetActive(false);
					this.currentEnemy = this.miniBosses[index].miniBoss;
					successCallback();
				}
			};
			// Asset names count from 1: index 0 loads "Mt_001".
			AssetBundleLoader.Instance.LoadAsset("mini_moetan-bundle", "Mt_" + (index + 1).ToString("000"), miniBossSuccessCallback);
		}

		public void RemoveMiniBossById(string miniBossId)
		{
			for (int i = 0; i < this.miniBosses.Count; i++)
			{
				if (this.miniBosses[i].miniBoss != null && this.miniBosses[i].miniBoss.name == miniBossId)
				{
					AssetBundleLoader.Instance.RemoveLoadedAsset();
					UnityEngine.Object.Destroy(this.miniBosses[i].miniBoss);
					this.miniBosses[i].miniBoss = null;
					this.currentEnemy = null;
					break;
				}
			}
		}

		public void LoadEnemyByIndex(int index, Action successCallback)
		{
			Action enemySuccessCallback = delegate
			{
				this.currentEnemy = AssetBundleLoader.LoadedAssetObj;
				if (this.currentEnemy != null)
				{
					this.currentEnemy.name = this.currentEnemy.name.Replace("(Clone)", string.Empty);
					this.currentEnemy.transform.SetParent(base.transform, false);
					this.currentEnemy.SetActive(false);
					successCallback();
				}
			};
			// Index 7 loads "Enemy_007"; the treasure chest uses "Enemy_000".
			AssetBundleLoader.Instance.LoadAsset("enemy-bundle", "Enemy_" + index.ToString("000"), enemySuccessCallback);
		}

		public void RemoveEnemy()
		{
			AssetBundleLoader.Instance.RemoveLoadedAsset();
			UnityEngine.Object.Destroy(this.currentEnemy);
			this.currentEnemy = null;
		}

		public void GetEnemyWithType(EnemyType type, Action getEnemyCallback)
		{
			// In the infinity loop, big boss and mini boss types fall through to a random regular
			// enemy.
			if (EnemyCore.Instance.CurrentEnemyType == EnemyType.BigBoss && !EnemyCore.Instance.IsInfinityLoop)
			{
				GameObject boss = null;
				int stage = EnemyCore.Instance.Stage;
				bool bossFound = false;
				// First pass: the first boss in list order with a break level equal to the stage
				// wins. Breaking right after the load call keeps j at the matched index for the
				// callback, and bossInfo is a fresh variable on each iteration.
				for (int i = 0; i < this.bosses.Count; i++)
				{
					EnemyPool.Boss bossInfo = this.bosses[i];
					for (int j = 0; j < bossInfo.breakLevel.Length; j++)
					{
						if (stage == bossInfo.breakLevel[j])
						{
							bossFound = true;
							this.LoadMoetanById(bossInfo.bossId, false, delegate
							{
								boss = bossInfo.boss;
								boss.GetComponent<Enemy>().breakLevel = j;
								this.currentEnemy = boss;
								getEnemyCallback();
							});
							break;
						}
					}
					if (bossFound)
					{
						break;
					}
				}
				if (!bossFound)
				{
					int k;
					EnemyPool.Boss bossInfo;
					List<EnemyPool.Boss> notRevealedBosses = new List<EnemyPool.Boss>();
					// With no exact match, a stage at or past MaxStage prefers the first boss
					// still NotReveal in the gallery; otherwise bosses are drawn at random until
					// one has its first break level below the stage.
					if (stage >= EnemyCore.Instance.MaxStage)
					{
						for (int l = 0; l < this.bosses.Count; l++)
						{
							Gallery girlWithID = GalleryCore.Instance.GetGirlWithID(this.bosses[l].bossId.Replace("Boss_", string.Empty));
							if (girlWithID != null && girlWithID.Status == MonsterGirlStatus.NotReveal)
							{
								notRevealedBosses.Add(this.bosses[l]);
							}
						}
					}
					if (notRevealedBosses.Count == 0)
					{
						do
						{
							k = UnityEngine.Random.Range(0, this.bosses.Count);
							bossInfo = this.bosses[k];
						}
						while (bossInfo.breakLevel[0] >= stage);
					}
					else
					{
						bossInfo = notRevealedBosses[0];
					}
					// Picks the highest break index not above the stage: levels 480, 580, 680 at
					// stage 600 give m = 1.
					for (int m = bossInfo.breakLevel.Length - 1; m >= 0; m--)
					{
						if (bossInfo.breakLevel[m] <= stage)
						{
							this.LoadMoetanById(bossInfo.bossId, false, delegate
							{
								boss = bossInfo.boss;
								boss.GetComponent<Enemy>().breakLevel = m;
								this.currentEnemy = boss;
								getEnemyCallback();
							});
							break;
						}
					}
				}
				// Boss scale is set at once, before the load finishes; the other branches set
				// scale in their callbacks.
				base.transform.localScale = this.bossScale;
			}
			else if (EnemyCore.Instance.CurrentEnemyType == EnemyType.MiniBoss && !EnemyCore.Instance.IsInfinityLoop)
			{
				int index = UnityEngine.Random.Range(0, this.miniBosses.Count);
				this.LoadMiniMoetanByIndex(index, delegate
				{
					GameObject miniBoss = this.miniBosses[index].miniBoss;
					base.transform.localScale = this.miniBossScale;
					this.currentEnemy = miniBoss;
					getEnemyCallback();
				});
			}
			else if (EnemyCore.Instance.CurrentEnemyType == EnemyType.TreasureChest)
			{
				this.LoadEnemyByIndex(0, delegate
				{
					base.transform.localScale = this.treasureChestScale;
					getEnemyCallback();
				});
			}
			else
			{
				// Int Random.Range excludes totalEnemies and never returns 0 here, keeping the
				// treasure chest out of the draw.
				int enemyIndex = UnityEngine.Random.Range(1, this.totalEnemies);
				this.LoadEnemyByIndex(enemyIndex, delegate
				{
					base.transform.localScale = this.enemyScale;
					getEnemyCallback();
				});
			}
		}

		public GameObject GetBossCharacterByIndex(int index)
		{
			// Returns null when that boss is not currently loaded.
			return this.bosses[index].boss;
		}

		/// <summary>
		/// AddNewEnemyToList skips ids already listed, so calling this again for the same key adds
		/// no duplicates; EventManager.QuickReloadTebleRow runs for any keyID.
		/// </summary>
		public void KeyUnlock(string keyID)
		{
			if (string.Equals(keyID, AOMAssets.AnotherWorldKeyGIVG.ItemId))
			{
				this.AddNewEnemyToList(EnemyType.BigBoss, 11);
				this.AddNewEnemyToList(EnemyType.BigBoss, 12);
				this.AddNewEnemyToList(EnemyType.BigBoss, 13);
				this.AddNewEnemyToList(EnemyType.MiniBoss, 11);
				this.AddNewEnemyToList(EnemyType.MiniBoss, 12);
				this.AddNewEnemyToList(EnemyType.MiniBoss, 13);
				// Each owned area key except the summer one raises the stage cap by 100, once however
				// often the scene loads.
				EnemyCore.Instance.IncreaseMaxStage(this.AreaKeyMaxStage());
			}
			if (string.Equals(keyID, AOMAssets.SchoolKeyGIVG.ItemId))
			{
				this.AddNewEnemyToList(EnemyType.BigBoss, 14);
				this.AddNewEnemyToList(EnemyType.BigBoss, 15);
				this.AddNewEnemyToList(EnemyType.BigBoss, 16);
				this.AddNewEnemyToList(EnemyType.BigBoss, 17);
				this.AddNewEnemyToList(EnemyType.BigBoss, 18);
				EnemyCore.Instance.IncreaseMaxStage(this.AreaKeyMaxStage());
			}
			if (string.Equals(keyID, AOMAssets.ForestKeyGIVG.ItemId))
			{
				this.AddNewEnemyToList(EnemyType.BigBoss, 19);
				this.AddNewEnemyToList(EnemyType.BigBoss, 20);
				this.AddNewEnemyToList(EnemyType.BigBoss, 21);
				EnemyCore.Instance.IncreaseMaxStage(this.AreaKeyMaxStage());
			}
			if (string.Equals(keyID, AOMAssets.SummerKeyGIVG.ItemId))
			{
				this.AddNewEnemyToList(EnemyType.BigBoss, 22);
				this.AddNewEnemyToList(EnemyType.BigBoss, 23);
				this.AddNewEnemyToList(EnemyType.BigBoss, 24);
			}
			EventManager.QuickReloadTebleRow();
		}

		/// <summary>
		/// The stage cap for the keys owned: 2000, and 100 more for each area key (the summer key
		/// raises none).
		/// </summary>
		private int AreaKeyMaxStage()
		{
			int maxStage = 2000;
			foreach (GameItemVG key in new GameItemVG[] { AOMAssets.AnotherWorldKeyGIVG, AOMAssets.SchoolKeyGIVG, AOMAssets.ForestKeyGIVG })
			{
				if (key.GetBalance() > 0)
				{
					maxStage += 100;
				}
			}
			return maxStage;
		}

		/// <summary>
		/// Boss ids are "Boss_" plus three digits, so 14 gives "Boss_014". Break levels are read
		/// from PlayerPrefs under that id as "a,b,c". When absent, they come from AddBreakLevels
		/// and are saved, so a saved boss keeps its levels even if the table changes.
		/// </summary>
		private void AddNewEnemyToList(EnemyType type, int id)
		{
			if (type == EnemyType.BigBoss)
			{
				for (int i = 0; i < this.bosses.Count; i++)
				{
					if ("Boss_" + id.ToString("000") == this.bosses[i].bossId)
					{
						return;
					}
				}
				EnemyPool.Boss boss = new EnemyPool.Boss();
				string savedBreakLevels = PlayerPrefs.GetString("Boss_" + id.ToString("000"), string.Empty);
				if (savedBreakLevels != string.Empty)
				{
					string[] levels = savedBreakLevels.Split(',');
					boss.breakLevel = new int[3];
					// The saved string must hold three comma-separated integers; int.Parse throws
					// otherwise.
					boss.breakLevel[0] = int.Parse(levels[0]);
					boss.breakLevel[1] = int.Parse(levels[1]);
					boss.breakLevel[2] = int.Parse(levels[2]);
				}
				else
				{
					boss.breakLevel = this.AddBreakLevels(id);
					PlayerPrefs.SetString("Boss_" + id.ToString("000"), boss.breakLevel[0] + "," + boss.breakLevel[1] + "," + boss.breakLevel[2]);
				}
				boss.bossId = "Boss_" + id.ToString("000");
				// A boss whose first break level is already behind the current stage is marked
				// Killed in the gallery and its reached level is raised by one; the status check
				// keeps this from repeating.
				if (EnemyCore.Instance.Stage > boss.breakLevel[0])
				{
					Gallery girlWithID = GalleryCore.Instance.GetGirlWithID(id.ToString("000"));
					if (girlWithID != null && girlWithID.Status != MonsterGirlStatus.Killed)
					{
						girlWithID.Status = MonsterGirlStatus.Killed;
						girlWithID.ReachedBreakLevel++;
					}
				}
				this.bosses.Add(boss);
			}
			else if (type == EnemyType.MiniBoss)
			{
				for (int j = 0; j < this.miniBosses.Count; j++)
				{
					if ("MiniBoss_" + id.ToString("000") == this.miniBosses[j].miniBossId)
					{
						return;
					}
				}
				EnemyPool.MiniBoss miniBoss = new EnemyPool.MiniBoss();
				miniBoss.miniBossId = "MiniBoss_" + id.ToString("000");
				this.miniBosses.Add(miniBoss);
			}
			else if (type == EnemyType.Enemy && id > this.totalEnemies - 1)
			{
				// totalEnemies grows by one only when id is at least the current count.
				this.totalEnemies++;
			}
		}

		/// <summary>
		/// Returns three stages for each boss id from 11 to 24; for example, 14 gives 610, 670,
		/// 780. Any other id gets { 0, 0, 0 }.
		/// </summary>
		public int[] AddBreakLevels(int id)
		{
			int[] result = new int[3];
			switch (id)
			{
			case 11:
				result = new int[]
				{
					480,
					580,
					680
				};
				break;
			case 12:
				result = new int[]
				{
					540,
					640,
					740
				};
				break;
			case 13:
				result = new int[]
				{
					600,
					700,
					800
				};
				break;
			case 14:
				result = new int[]
				{
					610,
					670,
					780
				};
				break;
			case 15:
				result = new int[]
				{
					650,
					710,
					820
				};
				break;
			case 16:
				result = new int[]
				{
					690,
					750,
					860
				};
				break;
			case 17:
				result = new int[]
				{
					730,
					790,
					900
				};
				break;
			case 18:
				result = new int[]
				{
					770,
					830,
					940
				};
				break;
			case 19:
				result = new int[]
				{
					810,
					870,
					980
				};
				break;
			case 20:
				result = new int[]
				{
					850,
					910,
					1020
				};
				break;
			case 21:
				result = new int[]
				{
					890,
					950,
					1060
				};
				break;
			case 22:
				result = new int[]
				{
					930,
					990,
					1080
				};
				break;
			case 23:
				result = new int[]
				{
					970,
					1030,
					1120
				};
				break;
			case 24:
				result = new int[]
				{
					1010,
					1070,
					1160
				};
				break;
			}
			return result;
		}
	}
}
