/*
 * Runs the main battle scene through one shared instance. Awake subscribes to EventManager events.
 * Start picks a language and runs a chain of coroutines that restores cloud save data at most
 * once, recalculates the game cores, loads the first enemy, fills the HUD and finally sets
 * gameStarted. Once that flag is set, Update drives the fairy timer, the boss countdown, the
 * promotion and autosave timers, tap handling and touch credit recharge. Each enemy comes from
 * enemyPool through loadEnemy, and its OnDie is hooked to OnEnemyDie, which drops coins and calls
 * LoadNextLevel; every path that removes an enemy unhooks OnDie first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

using SmartLocalization;
using Soomla.Store;

namespace Alritix.AOM
{
	public class GameManager : MonoBehaviour {
	#region Fields

		/// <summary>
		/// Set in Awake, so other objects can reach this component only after it has woken.
		/// </summary>
		public static GameManager instance;
		/// <summary>
		/// StartPrestige overwrites this with the count that AvatarCore.Prestige returns, and
		/// StartRelicDropAnimation splits it across the flying relic pieces.
		/// </summary>
		public int relicEarnedFromPrestige = 2;

		public Enemy enemy;
		public GameObject enemyObject;

		public Text currentStageText;
		public Text currentWaveText;

		private double gold;
		private string goldString;
		public Text goldText;
		public Image goldImage;

		public Relic relic;
		/// <summary>
		/// True between RelicDrop and the next kill or boss HUD hide; OnEnemyDie unlocks the relic
		/// only while it is set.
		/// </summary>
		private bool relicDropped;

		public GameObject breakScene;
		public GameObject blockScene;
		public GameObject breakCharPosition;
		public SpriteRenderer breakSceneChar;
		public GameObject loadingScene;
		public Text shadowText;

		public GameObject goldPool;
		public GameObject diamondPool;
		public GameObject offlineGoldDropBtn;
		public GameObject fullTouchCreditBtn;

		public TreasureController fairyTreasureBoxBtn;
		public GameObject fairyTreasureGroup;

		public GameObject diamondIcon;
		public GameObject diamondIconBalance;

		public GameObject relicIcon;
		public GameObject relicIconBalance;
		public GameObject relicForAnimation;

		/// <summary>
		/// Update does nothing until PreloadMenu sets this at the end of the start-up chain, and
		/// GameOver clears it again.
		/// </summary>
		public bool gameStarted;

		public Text bossFightCountDownText;
		public Button bossFightButton;
		public Slider bossFightTimeline;
		/// <summary>
		/// Not read or written in this class.
		/// </summary>
		private Vector3 bossTypeStartPos;
		private Vector3 bossTypeEndPos;

		public GameObject enemyHPTextObject;
		public GameObject sliderObject;
		public GameObject enemyName;

		public ObjectPool dmgTextObjectPool;
		public ObjectPool coinTextObjectPool;
		public EnemyPool  enemyPool;

	#endregion Fields

		// TEMP FIELDS
		private float currentGoldTextWidth;
		private bool  isFairyAppearing;
		public GameObject sprite;
		public GameObject prestigeEffect;
		public GameObject menu;
		public bool inPrestige;
		/// <summary>
		/// Set in Awake; SavePlayingDuration measures the play time from here.
		/// </summary>
		public DateTime gameStartTime;

		public Button settingButton;
		public Button galleryButton;
		public Button achievementButton;
		public Button leaderBoardButton;
		public Button friendsButton;

		public BossTextEffectManager bossTextEffect;

		public GameObject bgm;
		/// <summary>
		/// -1 means no boss fight is running. BossFightStart sets it to EnemyCore's boss time, and
		/// HideBossFightHUD sets it back to exactly -1, so the equality test in Update holds.
		/// </summary>
		private float bossFightCountDown = -1;
		/// <summary>
		/// Seconds until the next fairy roll; it counts down only while no fairy is on screen.
		/// </summary>
		private float fairyAppearCountDown = 15.0f;
		/// <summary>
		/// Percent chance for each fairy roll. It rises by 5 after every miss and drops back to 10
		/// once a fairy appears.
		/// </summary>
		private float baseFairyAppearChance = 10.0f;

		/// <summary>
		/// Reused by RefreshWaveHUD, which clears it after every use.
		/// </summary>
		StringBuilder sb = new StringBuilder();

		/// <summary>
		/// Timestamp from which touch credit recharges; 0 means the recharge clock is stopped,
		/// which Update uses once credit is full.
		/// </summary>
		private double lastTouch;
		private int touchCredit;
		private int maxTouchCredit;
		public GameObject rechargeAnime;
		/// <summary>
		/// One credit per 3600 units of UnitConverter timestamp difference.
		/// </summary>
		private int creditRechangeTime = 1 * 60 * 60;

		private float autoSaveTimer;
		/// <summary>
		/// Gold is written to the store once autoSaveTimer passes 300 seconds of scaled game time.
		/// </summary>
		private float autoSaveTime = 5 * 60;

		public bool showingPromotionBoard;
		private float promotionTime = 15 * 60;
		/// <summary>
		/// Starts full, so the first promotion board waits the whole 900 seconds.
		/// </summary>
		private float promotionTimer = 15 * 60;

		// Internal ref
		private GamePlayStatManager gpsManager;
		private ArtifactCore artifactCore;
		private HeroCore hc;
		private EnemyCore ec;
		private AvatarCore ac;
		private GalleryCore galleryCore;


		#region ScriptLife cycle
		/// <summary>
		/// Holds the static instance, input and frame-rate settings, and event subscriptions that
		/// the rest of the scene relies on from its first frame.
		/// </summary>
		private void Awake() 
		{	
			instance = this;
			
			// With multi-touch off, Update only ever reads touch 0.
			Input.multiTouchEnabled = false;
			
			// -1 leaves the frame rate to the platform default.
			Application.targetFrameRate = -1;
			
			// These nine subscriptions are removed one for one in OnDestroy. The handlers are
			// reached through the EventManager type, not through this object, so a reloaded scene
			// would otherwise keep calling into a destroyed GameManager.
			EventManager.OnGoldBalanceUpdated += RefreshGoldText;
			EventManager.OnEnemyShouldDropRelic += RelicDrop;
			EventManager.OnFairyLeave += OnFairyLeave;
			EventManager.OnRelicBalanceUpdated += UpdateRelicBalanceLabel;
			EventManager.OnDiamondBalanceUpdated += UpdateDiamondBalanceLabel;
			EventManager.OnNewAchievementRecord += ShowNewAchievementIcon;
			EventManager.OnNewGalleryReach += ReachedNewGallery;
			EventManager.OnLanguageChange += RefreshStageHUD;
			
			EventManager.OnArtifactVGBalanceChange += OnArtifactVGBalanceChange;
			
			gameStartTime = DateTime.Now;

			SoundManager.instance.bgm = bgm.GetComponent<AudioSource>();
			// Background music is routed to this scene's AudioSource; OnDestroy clears the
			// reference again.
			SoundManager.instance.FixBGM();
		}
		
		/// <summary>
		/// Runs when the scene unloads, for example on the field guide or reset scene loads.
		/// </summary>
		private void OnDestroy()
		{
			EventManager.OnGoldBalanceUpdated -= RefreshGoldText;
			EventManager.OnEnemyShouldDropRelic -= RelicDrop;
			EventManager.OnFairyLeave -= OnFairyLeave;
			EventManager.OnRelicBalanceUpdated -= UpdateRelicBalanceLabel;
			EventManager.OnDiamondBalanceUpdated -= UpdateDiamondBalanceLabel;
			EventManager.OnNewAchievementRecord -= ShowNewAchievementIcon;
			EventManager.OnNewGalleryReach -= ReachedNewGallery;	
			EventManager.OnLanguageChange -= RefreshStageHUD;
			
			EventManager.OnArtifactVGBalanceChange -= OnArtifactVGBalanceChange;
			
			SoundManager.instance.bgm = null;
			Resources.UnloadUnusedAssets();
			// Only generation 0 is collected here.
			GC.Collect(0);
		}
		
		
		/// <summary>
		/// A saved language wins; otherwise the system language is mapped, with both Chinese
		/// variants sharing one code and every other language falling back to English. In both
		/// branches EventManager.ChangeLanguage is raised after the language is set.
		/// </summary>
		private void Start()
		{	
			string lang = PlayerPrefs.GetString(LanguageMenuViewController.Language_PP_KEY, string.Empty);
			if(lang != string.Empty)
			{
				LanguageManager.Instance.ChangeLanguage(lang);
				EventManager.ChangeLanguage();
			}
			else
			{
				if(Application.systemLanguage == SystemLanguage.ChineseTraditional || Application.systemLanguage == SystemLanguage.ChineseSimplified)
				{
					LanguageManager.Instance.ChangeLanguage("zh-cht");	
				}
				else if(Application.systemLanguage == SystemLanguage.Japanese)
				{
					LanguageManager.Instance.ChangeLanguage("ja");	
				}
				else if(Application.systemLanguage == SystemLanguage.Korean)
				{
					LanguageManager.Instance.ChangeLanguage("ko");	
				}
				else
				{
					LanguageManager.Instance.ChangeLanguage("en");	
				}
				
				EventManager.ChangeLanguage();
			}
			
			TutorialEventSetup();
			
			// Starts the init chain: UpdateAllDataBalance, then InitCurrentEnemy, InitDeadEffect,
			// InitGameStart and finally GameStart.
			StartCoroutine(UpdateAllDataBalance());
		}
		
		
		/// <summary>
		/// For tutorials 5 (boss button) and 7 (gallery button), a TutorialReceiver is attached
		/// while the step is unfinished; otherwise the button's notify symbol is hidden. The
		/// friends symbol shows only when steps 1 to 3 are done, step 4 is not, no invite stat
		/// exists and the TryToInviteFriends pref is not "Yes".
		/// </summary>
		private void TutorialEventSetup()
		{
			if(!TutorialManager.Instance.CheckTutorialCompletedById(5))
			{
				bossFightButton.gameObject.AddComponent<TutorialReceiver>().TutorialEventSetup(5);
			}
			else
			{
				bossFightButton.transform.FindChild("TutorialNotify_Symbol").gameObject.SetActive(false);	
			}
			
			if(!TutorialManager.Instance.CheckTutorialCompletedById(7))
			{
				galleryButton.gameObject.AddComponent<TutorialReceiver>().TutorialEventSetup(7);	
			}
			else
			{
				galleryButton.transform.FindChild("TutorialNotify_Symbol").gameObject.SetActive(false);	
			}
			
			if(TutorialManager.Instance.CheckTutorialCompletedById(1) && TutorialManager.Instance.CheckTutorialCompletedById(2) && TutorialManager.Instance.CheckTutorialCompletedById(3) && !TutorialManager.Instance.CheckTutorialCompletedById(4) && GamePlayStatManager.Instance.Stat[StatType.InviteFriends] == 0 && PlayerPrefs.GetString("TryToInviteFriends") != "Yes")
			{
				friendsButton.transform.FindChild("TutorialNotify_Symbol").gameObject.SetActive(true);	
			}
			else
			{
				friendsButton.transform.FindChild("TutorialNotify_Symbol").gameObject.SetActive(false);
			}
		}
				
				
		/// <summary>
		/// Cores are cached first because SyncAllCloudData uses ec and hc. The cloud sync runs only
		/// once per session: it needs loaded progress, and allCloudDataRestored is set right after,
		/// so later scene loads skip it. Each core is recalculated only after the sync and the key
		/// unlocks, so it sees the restored balances.
		/// </summary>
		private IEnumerator UpdateAllDataBalance()
		{
			gpsManager = GamePlayStatManager.Instance;
			artifactCore = ArtifactCore.Instance;
			hc = HeroCore.Instance;
			ec = EnemyCore.Instance;
			ac = AvatarCore.Instance;
			galleryCore = GalleryCore.Instance;	
			
	#region Update Game Play Data
			if(CloudDataManager.singleton != null && CloudDataManager.singleton.progressLoaded && !CloudDataManager.singleton.allCloudDataRestored)
			{
				SyncAllCloudData();
				
				CloudDataManager.singleton.allCloudDataRestored = true;
			}
			
			ApplyPurchasedItem();
	#endregion Update Game Play Data
			
	#region CoreLogic
			artifactCore.RecalAll();
			hc.RecalAll();
			ec.RecalAll();
			ac.RecalAll();
			galleryCore.RecalAll();
			HeroManager.instance.init();
	#endregion CoreLogic
			
			yield return StartCoroutine(InitCurrentEnemy());
		}
		
		/// <summary>
		/// Moves a key purchase recorded in PlayerPrefs into the virtual good's balance when that
		/// balance is still 0, then deletes the pref so this runs once. Afterwards, each of the
		/// four world keys with a positive balance unlocks its enemies in the pool.
		/// </summary>
		public void ApplyPurchasedItem()
		{
			if(PlayerPrefs.GetInt(AOMAssets.KEY_OF_WORLD_001.ItemId, 0) == 1 && AOMAssets.AnotherWorldKeyGIVG.GetBalance() == 0)
			{
				AOMAssets.AnotherWorldKeyGIVG.Give(1);	
				PlayerPrefs.DeleteKey(AOMAssets.KEY_OF_WORLD_001.ItemId);
			}
			
			if(AOMAssets.AnotherWorldKeyGIVG.GetBalance() > 0)
			{
				GameManager.instance.enemyPool.KeyUnlock(AOMAssets.AnotherWorldKeyGIVG.ItemId);
			}
			
			if(AOMAssets.SchoolKeyGIVG.GetBalance() > 0)
			{
				GameManager.instance.enemyPool.KeyUnlock(AOMAssets.SchoolKeyGIVG.ItemId);	
			}
			
			if(AOMAssets.ForestKeyGIVG.GetBalance() > 0)
			{
				GameManager.instance.enemyPool.KeyUnlock(AOMAssets.ForestKeyGIVG.ItemId);	
			}
			
			if(AOMAssets.SummerKeyGIVG.GetBalance() > 0)
			{
				GameManager.instance.enemyPool.KeyUnlock(AOMAssets.SummerKeyGIVG.ItemId);		
			}
		}
		
		/// <summary>
		/// Does nothing without a current save. Otherwise it overwrites local gold, diamond and
		/// relic balances, key purchases, stage progress, player name, tutorial flags, avatar,
		/// hero, artifact, gallery and achievement levels, and gameplay stats, in that order.
		/// </summary>
		public void SyncAllCloudData()
		{
			if(CloudDataManager.singleton != null && CloudDataManager.singleton.CurrentSaveData != null)
			{
				AOMStoreInventory.SyncCloudGoldBalance();	
				AOMStoreInventory.SyncCloudDiamondBalance();
				AOMStoreInventory.SyncCloudRelicBalance();
				
				SyncPurchasedItem();
				
				ec.SyncCloudStageProgress();
				
				SyncPlayerSetting();
				SyncTutorialProgress();
				
				SyncCloudAvatarLevelBalance();
				SyncCloudHeroLevelBalance();
				hc.SyncCloudHeroAliveState();
				
				SyncCloudArtifactLevelBalance();
				
				SyncCloudGirlStatus();
				SyncCloudAchievementBalance();
				
				SyncCloudGamePlayState();
			}
		}
		
		private void SyncPlayerSetting()
		{
			// An empty cloud name leaves the local PLAYER_NAME untouched, so PreloadMenu's story
			// intro check still sees any local name.
			if(CloudDataManager.singleton.CurrentSaveData.playerName != string.Empty)
			{
				PlayerPrefs.SetString("PLAYER_NAME", CloudDataManager.singleton.CurrentSaveData.playerName);
			}	
		}
		
		private void SyncCloudAvatarLevelBalance()
		{
			// The avatar level is always overwritten; skill balances change only when the save
			// holds a skill list.
			int lv = CloudDataManager.singleton.CurrentSaveData.avatarLevel;
			AOMAssets.AvatarLevelVG.ResetBalance(lv, false);
			
			if(CloudDataManager.singleton.CurrentSaveData.avatarSkillList.Count > 0)
			{
				for(int i = 0; i < AOMAssets.AvatarActiveSkillVGs.Count && i < CloudDataManager.singleton.CurrentSaveData.avatarSkillList.Count; i++)
				{
					// The save list is read by the same index as AvatarActiveSkillVGs; skills past
					// its end keep their balance.
					int balance = CloudDataManager.singleton.CurrentSaveData.avatarSkillList[i];
					
					AOMAssets.AvatarActiveSkillVGs[i].ResetBalance(balance, false);
				}
			}
		}
		
		private void SyncCloudHeroLevelBalance()
		{
			// An empty hero list in the save leaves every hero's local balance as it is.
			if(CloudDataManager.singleton.CurrentSaveData.heroList.Count > 0)
			{
				for(int i = 0; i < HeroAssets.Heroes.Count && i < CloudDataManager.singleton.CurrentSaveData.heroList.Count; i++)
				{
					// heroList and heroPassiveList are indexed by position in HeroAssets.Heroes,
					// so a save must keep that order; heroes past its end keep their balance.
					int hero_balance = CloudDataManager.singleton.CurrentSaveData.heroList[i];
					HeroAssets.Heroes[i].ResetBalance(hero_balance, false);
					
					// for each hero 
					if(CloudDataManager.singleton.CurrentSaveData.heroPassiveList.Count > 0)
					{
						for(int j = 0; j < HeroAssets.HeroSkillsByHeroId[HeroAssets.Heroes[i].ItemId].Count; j++)
						{
							// Skill j is unlocked when j+1 is within the saved count. With a count
							// of 3 and five skills, skills 0 to 2 get 1 and skills 3 and 4 get 0.
							int balance = j + 1 <= CloudDataManager.singleton.CurrentSaveData.heroPassiveList[i] ? 1 : 0;
							
							HeroAssets.HeroSkillsByHeroId[HeroAssets.Heroes[i].ItemId][j].ResetBalance(balance, false);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Two save layouts are read. With an order list, artifacts are restored by id in the saved
		/// order, and both lists must be the same non-zero length or nothing is restored. Without
		/// one, artifactList must match the artifact asset count exactly and is read by index,
		/// skipping zero levels.
		/// </summary>
		private void SyncCloudArtifactLevelBalance()
		{
			if(CloudDataManager.singleton.CurrentSaveData.artifactOrderList != null)
			{
				if(CloudDataManager.singleton.CurrentSaveData.artifactOrderList.Count == CloudDataManager.singleton.CurrentSaveData.artifactList.Count && CloudDataManager.singleton.CurrentSaveData.artifactOrderList.Count > 0)
				{
					for(int i = 0; i < CloudDataManager.singleton.CurrentSaveData.artifactOrderList.Count; i++)
					{
						// The saved number is padded to three digits, so 7 becomes "AR007".
						string id = "AR" + CloudDataManager.singleton.CurrentSaveData.artifactOrderList[i].ToString("000");
						
						int lv = CloudDataManager.singleton.CurrentSaveData.artifactList[i];
						
						ArtifactCore.Instance.RestorePurchasedArtifact(id, lv);
					}
				}
			}
			else if(CloudDataManager.singleton.CurrentSaveData.artifactList.Count == ArtifactAssets.Artifacts.Count && CloudDataManager.singleton.CurrentSaveData.artifactList.Count > 0)
			{
				for(int i = 0; i < ArtifactAssets.Artifacts.Count; i++)
				{
					int balance = CloudDataManager.singleton.CurrentSaveData.artifactList[i];
					
					if(balance > 0)
					{
						ArtifactCore.Instance.RestorePurchasedArtifact(ArtifactAssets.Artifacts[i].ItemId, balance);
					}
				}
			}
		}
		
		/// <summary>
		/// girlStatusList sets how many girls are restored, and girlExpList and
		/// girlReachedBreakLevelList are read at the same index, so all three lists need that many
		/// entries. Girls past the end of the list keep their local state.
		/// </summary>
		private void SyncCloudGirlStatus()
		{
			if(CloudDataManager.singleton.CurrentSaveData.girlStatusList.Count > 0)
			{
				for(int i = 0; i < GalleryCore.Girls.Count; i++)
				{
					if(i < CloudDataManager.singleton.CurrentSaveData.girlStatusList.Count)
					{
						GalleryCore.Girls[i].RestoreGirlsStatus(CloudDataManager.singleton.CurrentSaveData.girlStatusList[i], CloudDataManager.singleton.CurrentSaveData.girlExpList[i], CloudDataManager.singleton.CurrentSaveData.girlReachedBreakLevelList[i]);
					}
				}
			}
		}
		
		private void SyncCloudAchievementBalance()
		{
			if(CloudDataManager.singleton.CurrentSaveData.achievementList.Count > 0)
			{
				// Achievements past the end of a save made before they were added keep their balance.
				for(int i = 0; i < AchievementAssets.Achievements.Count && i < CloudDataManager.singleton.CurrentSaveData.achievementList.Count; i++)
				{
					AchievementAssets.Achievements[i].ResetBalance(CloudDataManager.singleton.CurrentSaveData.achievementList[i]);
				}
			}
		}
		
		/// <summary>
		/// The highest stage is reported as a score only when it is above 0, and the invited list
		/// is written only when both the saved string and the manager exist. The ad flag and the
		/// three social flags always come from the save, stored as 1 or 0.
		/// </summary>
		private void SyncCloudGamePlayState()
		{
			if(GamePlayStatManager.Instance != null)
			{
				GamePlayStatManager.Instance.RestoreCloudSavedGameplayState();	
				
				if(GamePlayStatManager.Instance.Stat[StatType.ReachHighestStage] > 0)
				{
					SocialManager.Instance.ReportScore(Convert.ToInt32(GamePlayStatManager.Instance.Stat[StatType.ReachHighestStage]));
				}
			}
			
			if(CloudDataManager.singleton.CurrentSaveData.pp_FBInvitedList != null && FBManager.Instance != null)
			{
				PlayerPrefs.SetString(FBManager.Instance.PP_FB_INVITED_LIST, CloudDataManager.singleton.CurrentSaveData.pp_FBInvitedList);
			}
			
			AdMobManager.instance.ShouldNoADs = CloudDataManager.singleton.CurrentSaveData.noAdmob;
			
			PlayerPrefs.SetInt("APP_RATED", CloudDataManager.singleton.CurrentSaveData.appRated ? 1 : 0);
			PlayerPrefs.SetInt("FACEBOOK_LIKED", CloudDataManager.singleton.CurrentSaveData.facebookLiked ? 1 : 0);
			PlayerPrefs.SetInt("TWITTER_FOLLOWED", CloudDataManager.singleton.CurrentSaveData.twitterFollowed ? 1 : 0);
		}
		
		/// <summary>
		/// Each key is set to exactly 1 or 0 from the save, so a key flagged as not purchased in
		/// the save loses its local balance.
		/// </summary>
		private void SyncPurchasedItem()
		{
			AOMAssets.AnotherWorldKeyGIVG.ResetBalance(CloudDataManager.singleton.CurrentSaveData.key001Purchased ? 1: 0);
			AOMAssets.SchoolKeyGIVG.ResetBalance(CloudDataManager.singleton.CurrentSaveData.key002Purchased ? 1: 0);
			AOMAssets.ForestKeyGIVG.ResetBalance(CloudDataManager.singleton.CurrentSaveData.key003Purchased ? 1: 0);
			AOMAssets.SummerKeyGIVG.ResetBalance(CloudDataManager.singleton.CurrentSaveData.key004Purchased ? 1: 0);
		}
		
		/// <summary>
		/// A completed tutorial marks steps 1 to 9 done; an incomplete one leaves each step's local
		/// progress unchanged.
		/// </summary>
		private void SyncTutorialProgress()
		{
			PlayerPrefs.SetInt("UserTutorialCompleted", CloudDataManager.singleton.CurrentSaveData.tutorialCompleted ? 1: 0);
			
			if(CloudDataManager.singleton.CurrentSaveData.tutorialCompleted)
			{
				for(int i = 1; i <= 9; i++)
				{
					TutorialManager.Instance.UpdateTutorialProgress(i);	
				}
			}
		}
		
		/// <summary>
		/// If the restored state starts on a boss, the boss is spawned, then dropped without a
		/// fight: the HUD hides as a success (no failure effect), OnDie is unhooked, the boss
		/// leaves the pool and LoadNextLevel(true) loads the next enemy with repeatLevel set.
		/// </summary>
		private IEnumerator InitCurrentEnemy()
		{
			
			loadEnemy(delegate() 
			{
				if(enemy != null)
				{
					enemy.OnDie += OnEnemyDie;
					enemy.Spawn();
					
					if(EnemyCore.Instance.CurrentEnemyType == EnemyType.BigBoss || EnemyCore.Instance.CurrentEnemyType == EnemyType.MiniBoss)
					{
						HideBossFightHUD(true);
						enemy.OnDie -= OnEnemyDie;
						
						if(EnemyCore.Instance.CurrentEnemyType == EnemyType.BigBoss)
						{
							enemyPool.RemoveBossById(enemyObject.name);
						}
						else if(EnemyCore.Instance.CurrentEnemyType == EnemyType.MiniBoss)
						{
							enemyPool.RemoveMiniBossById(enemyObject.name);
						}
						else
						{
							enemyPool.RemoveEnemy();
						}
						
						LoadNextLevel(true);
					}
				}
			});
			
			RefreshBossFightButton();
			
			yield return StartCoroutine(InitDeadEffect());
		}
		
		/// <summary>
		/// Prepares the pool's death effect before the HUD is filled and the game starts.
		/// </summary>
		private IEnumerator InitDeadEffect () 
		{
			enemyPool.InitDeadEffect();
			
			yield return StartCoroutine(InitGameStart());
		}
		
		/// <summary>
		/// Fills the stage, gold, diamond and relic labels, and copies touch credit from
		/// GalleryCore only when the version check passes and the player owns a girl. The same
		/// condition gates the recharge block in Update. The one-frame yield lets the new labels
		/// and objects settle before GameStart.
		/// </summary>
		private IEnumerator InitGameStart()
		{
			RefreshStageHUD();
			
			// Check the offline Gold drop btn , Must made after the MaxStage has been init finished
			if(OfflineGoldManager.instance != null && OfflineGoldManager.instance.CheckOfflineGold())
			{
				offlineGoldDropBtn.SetActive(true);
			}
			
			RefreshGoldText();
			UpdateDiamondBalanceLabel();
			UpdateRelicBalanceLabel();
			
			if(VersionCheckerManager.Instance.VersionPass && GalleryCore.Instance.OwnedGirls())
			{
				lastTouch = galleryCore.LastTouch;
				touchCredit = galleryCore.TouchCredit;
				maxTouchCredit = galleryCore.MaxTouchCredit;
				// The full-credit button shows only when credit has reached its maximum.
				fullTouchCreditBtn.SetActive(touchCredit >= maxTouchCredit);	
			}
			
			yield return null;
		
			GameStart();
		}
		
		/// <summary>
		/// Shows hidden menu pages 0 to 3 for half a second each (two seconds of scaled time)
		/// before closing the menu and removing the loading screen. gameStarted is set only after
		/// that, so Update's timers and tap handling begin here. A player with no saved name gets
		/// the story intro instead of the music and notice board.
		/// </summary>
		private IEnumerator PreloadMenu()
		{
			HiddenMenu.instance.ShowHiddenMenu(0);
			
			yield return new WaitForSeconds(0.5f);
			
			HiddenMenu.instance.ShowHiddenMenu(1);
			
			yield return new WaitForSeconds(0.5f);
			
			HiddenMenu.instance.ShowHiddenMenu(2);
			
			yield return new WaitForSeconds(0.5f);
			
			HiddenMenu.instance.ShowHiddenMenu(3);
			
			yield return new WaitForSeconds(0.5f);
			
			HiddenMenu.instance.CloseHiddenMenu();
			
			loadingScene.SetActive(false);
			
			gameStarted = true;
			
			if(PlayerPrefs.GetString("PLAYER_NAME", string.Empty).Length == 0)
			{
				ShowStoryIntro();
			}
			else
			{
				SoundManager.instance.PlayBgmWithType(SoundType.bgm);
				
				ShowNoticeBoard();	
			}
		}
		
		/// <summary>
		/// Nothing is shown before tutorial 7 is complete. When no board is up, the dynamic notice
		/// board shows if at least 86400 timestamp units have passed since it last showed;
		/// otherwise a reparation board may show. The first ad is set up whenever tutorial 7 is
		/// complete, whether or not a board opened.
		/// </summary>
		public void ShowNoticeBoard()
		{
			if(TutorialManager.Instance.CheckTutorialCompletedById(7))
			{
				if(!OfflineGoldManager.instance.noticeBoardShowing)
				{
					if(UnitConverter.ConvertToTimestamp(DateTime.Now) - OfflineGoldManager.instance.noticeBoardLastShowTime >= (24 * 60 * 60))
					{
						CreateDynamicNoticeBoard();
					}
					else if(VersionCheckerManager.Instance.ReparationAvailable)
					{
						ShowReparationBoard();
					}
				}
				
				AdMobManager.instance.InitFirstAd();
			}
		}
		
		private void CreateDynamicNoticeBoard()
		{
			// A null list is logged and no board or showing flag is set; a non-null list builds
			// the overlay and marks the board as showing.
			StartCoroutine(NoticeService.Instance.FindAll((IList<Notice> list) => 
			{
				if(list == null)
				{
					Debug.Log("Null data");
					return; 
				}
				
				var noticeBoardObj = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/NoticeDynamicMenuView"));
				noticeBoardObj.GetComponent<NoticeDynamicMenuViewController>().InitView(null, false);
				noticeBoardObj.GetComponent<NoticeDynamicMenuViewController>().LoadContent(list);
				
				if(OfflineGoldManager.instance != null)
				{
					OfflineGoldManager.instance.noticeBoardShowing = true;
				}
			}));
		}
		
		public void ShowReparationBoard()
		{
			// The pref key includes the current version, so the reparation board shows once per
			// version until its controller sets that pref to non-zero.
			if(PlayerPrefs.GetInt(ReparationViewController.Reparation_PP_KEY + VersionCheckerManager.Instance.CurrentVersion, 0) == 0)
			{
				var reparationView = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/ReparationMenuView"));
				reparationView.GetComponent<ReparationViewController>().InitView(null, false);
			}
		}
		#endregion ScriptLife cycle
		
		
		
		#region PrestigeFunciton
		
		/// <summary>
		/// Second prestige step, run by Invoke 6 seconds after PlayPrestigeAnimation, which is 2
		/// seconds after StartPrestige removed the old enemy. It restores the scene, loads an enemy
		/// of whatever type EnemyCore now holds, and plays the relic drop for the count that
		/// StartPrestige stored.
		/// </summary>
		public void CompletePrestigeAnimation()
		{
			menu.SetActive(true);
			sprite.SetActive(true);
			prestigeEffect.SetActive(false);
			
			RefreshGoldText();
			
			RefreshBossFightButton();
			
			loadEnemy(delegate() 
			{
				enemy.OnDie += OnEnemyDie;
				enemy.Spawn();
				
				RefreshStageHUD();
			});
			
			inPrestige = false;
			
			StartRelicDropAnimation();
			
			PlayerPrefs.SetInt("Arrived_EndOfWorld", 0);
		}
		
		/// <summary>
		/// First prestige step, run by Invoke 4 seconds in. It records the last active time and the
		/// gold lost before AvatarCore.Prestige runs, so the loss is taken from the balance before
		/// prestige. It then unhooks and removes the current enemy and hides the boss HUD as a
		/// success.
		/// </summary>
		private void StartPrestige()
		{
			offlineGoldDropBtn.SetActive(false);
			
			PlayerPrefs.SetString(OfflineGoldManager.LAST_ACTIVE_TIME, UnitConverter.ConvertToTimestamp(DateTime.Now).ToString());
			
			GamePlayStatManager.Instance.LostGoldFromPrestoge(AOMStoreInventory.GetGoldBalance());
			relicEarnedFromPrestige = AvatarCore.Instance.Prestige();
			
			enemy.OnDie -= OnEnemyDie;
			
			if(EnemyCore.Instance.CurrentEnemyType == EnemyType.BigBoss)
			{
				enemyPool.RemoveBossById(enemyObject.name);
			}
			else if(EnemyCore.Instance.CurrentEnemyType == EnemyType.MiniBoss)
			{
				enemyPool.RemoveMiniBossById(enemyObject.name);
			}
			else
			{
				enemyPool.RemoveEnemy();
			}
			
			HideBossFightHUD(true);
		}
		
		/// <summary>
		/// The two Invokes are scheduled by method name in scaled time: StartPrestige fires at 4
		/// seconds, before CompletePrestigeAnimation at 6, even though it is scheduled second.
		/// inPrestige stays true until the last step clears it.
		/// </summary>
		public void PlayPrestigeAnimation()
		{
			inPrestige = true;
			
			menu.SetActive(false);
			sprite.SetActive(false);
			prestigeEffect.SetActive(true);
			
			Invoke("CompletePrestigeAnimation", 6);
			Invoke("StartPrestige", 4);
		}
		#endregion PrestigeFunction
		
		
		
		#region BossFightButtonHUD
		/// <summary>
		/// Three HUD states. On a boss, the button shows its leave_battle child. In an infinity
		/// loop without a boss, it shows fight_boss. Otherwise the button hides and the wave
		/// counter shows. Each SetActive is guarded by an activeSelf check, so objects already in
		/// the right state are left alone on every enemy load.
		/// </summary>
		private void RefreshBossFightButton()
		{
			if(EnemyCore.Instance.CurrentEnemyType == EnemyType.BigBoss || EnemyCore.Instance.CurrentEnemyType == EnemyType.MiniBoss)
			{
				if(bossFightButton.gameObject.transform.FindChild("fight_boss").gameObject.activeSelf)
				{
					bossFightButton.gameObject.transform.FindChild("fight_boss").gameObject.SetActive(false);	
				}
				
				if(!bossFightButton.gameObject.transform.FindChild("leave_battle").gameObject.activeSelf)
				{
					bossFightButton.gameObject.transform.FindChild("leave_battle").gameObject.SetActive(true);	
				}
				
				if(!bossFightButton.gameObject.activeSelf)
				{
					bossFightButton.gameObject.SetActive(true);	
				}
				
				if(currentWaveText.gameObject.activeSelf)
				{
					currentWaveText.gameObject.SetActive(false);	
				}
			}
			else if(EnemyCore.Instance.IsInfinityLoop)
			{
				if(!bossFightButton.gameObject.transform.FindChild("fight_boss").gameObject.activeSelf)
				{
					bossFightButton.gameObject.transform.FindChild("fight_boss").gameObject.SetActive(true);	
				}
				
				if(bossFightButton.gameObject.transform.FindChild("leave_battle").gameObject.activeSelf)
				{
					bossFightButton.gameObject.transform.FindChild("leave_battle").gameObject.SetActive(false);	
				}
				
				if(!bossFightButton.gameObject.activeSelf)
				{
					bossFightButton.gameObject.SetActive(true);	
				}
					
				if(currentWaveText.gameObject.activeSelf)
				{
					currentWaveText.gameObject.SetActive(false);	
				}
				
				// The first time the infinity loop is reached with tutorial 5 unfinished and its
				// receiver not yet triggered, the tutorial is triggered and the boss-failed
				// overlay opens.
				if(!TutorialManager.Instance.CheckTutorialCompletedById(5))
				{
					if(bossFightButton.gameObject.GetComponent<TutorialReceiver>() != null && !bossFightButton.gameObject.GetComponent<TutorialReceiver>().isTriggered)
					{
						TutorialManager.Instance.TriggerTutorial(5);
						
						var bossFailedView = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/BossFailedMenuView"));
						bossFailedView.GetComponent<UIOverlayViewController>().InitView(null, false);
					}
				}
			}
			else
			{
				if(bossFightButton.gameObject.activeSelf)
				{
					bossFightButton.gameObject.SetActive(false);	
				}
				
				if(!currentWaveText.gameObject.activeSelf)
				{
					currentWaveText.gameObject.SetActive(true);	
				}
			}
		}
		#endregion BossFightButtonHUD
		
		
		
		#region UpdateLoop
		/// <summary>
		/// The event's flag becomes isFairyAppearing directly, so false restarts the fairy
		/// countdown in Update.
		/// </summary>
		private void OnFairyLeave(bool appearing)
		{
			isFairyAppearing = appearing;
		}
		
		/// <summary>
		/// Each piece waits a random 0 to 0.3 seconds so the pieces do not launch together. Piece i
		/// sits on the unit circle at angle i·0.1π, so twenty pieces cover 0 to 1.9π. StartDrop
		/// receives that point, the same direction scaled by six, the relic icon's position and the
		/// amount the piece carries.
		/// </summary>
		private IEnumerator StartRelicAnimation(int i, int amount)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 0.3f));
			
			float y = Mathf.Sin(Mathf.PI * 0.1f * i) * 1;
			float x = Mathf.Cos(Mathf.PI * 0.1f * i) * 1;
			
			GameObject relicPiece = Instantiate(relicForAnimation) as GameObject;
			relicPiece.transform.position = new Vector3(x, y, 0);
			relicPiece.SetActive(true);
			relicPiece.GetComponent<RelicDropAnimation>().StartDrop(x, y, x * 6, y * 6, relicIcon.transform.position.x, relicIcon.transform.position.y, amount);
		}
		
		private IEnumerator HideRelicIcon()
		{
			yield return new WaitForSeconds(3.0f);
			relicIcon.SetActive(false);
		}
		
		/// <summary>
		/// At most 20 pieces fly. With more than one piece, every piece but the last carries
		/// earned/(count-1) and the last carries the remainder. For 45 relics: count 20, amount
		/// 45/19 = 2, remain 45%19 = 7, so 19·2 + 7 = 45. For 2 relics: count 2, carrying 2 and 0.
		/// For 1: one piece carrying 1. For 0 or fewer, no pieces fly.
		/// </summary>
		public void StartRelicDropAnimation()
		{
			int count = Math.Min(20, relicEarnedFromPrestige);
			
			int amount = 1;
			int remain = 1;
			if(count > 1)
			{
				amount = relicEarnedFromPrestige  / (count - 1);
				remain = relicEarnedFromPrestige % (count - 1);
			}
	
			for(int i = 0; i < count; i++)
			{
				if(i == count - 1)
				{
					StartCoroutine(StartRelicAnimation(i, remain));	
				}
				else
				{
					StartCoroutine(StartRelicAnimation(i, amount));	
				}
			}
			
			relicIconBalance.GetComponent<Text>().text = UnitConverter.ConverterDoubleToString(AOMStoreInventory.GetRelicBalance());
			relicIcon.SetActive(true);
			
			StartCoroutine(HideRelicIcon());
		}
		
		private void Update() 
		{
			if(gameStarted) 
			{			
	#region Fairy
				if(!isFairyAppearing) 
				{
					fairyAppearCountDown -= Time.deltaTime;
					
					// A roll happens every 15 seconds. Missing it, having no treasure button or
					// having tutorial 2 unfinished all add 5 percent. After three misses the next
					// roll succeeds below 25.
					if(fairyAppearCountDown <= 0) 
					{
						float ran = UnityEngine.Random.Range(0.0f, 100.0f);
						if(fairyTreasureBoxBtn != null && ran < baseFairyAppearChance && TutorialManager.Instance.CheckTutorialCompletedById(2)) 
						{
							fairyTreasureBoxBtn.FairyStart();
							isFairyAppearing = true;
							baseFairyAppearChance = 10.0f;
						}
						else 
						{
							baseFairyAppearChance += 5.0f;
						}
						fairyAppearCountDown = 15.0f;
					}
				}
	#endregion Fairy
				
	#region Boss
				// The countdown pauses while the break scene is active in the hierarchy. The
				// slider shows the fraction of time left: 12 seconds left of 30 gives 0.4.
				if(bossFightCountDown != -1 && !breakScene.activeInHierarchy) 
				{
					bossFightCountDown -= Time.deltaTime;
					bossFightCountDownText.text = bossFightCountDown.ToString("0.0");
					
					bossFightTimeline.value = bossFightCountDown / EnemyCore.Instance.BossFightCountDown;
					
					// On timeout the boss counts as failed (its failure effect plays), is removed
					// from the pool, and LoadNextLevel(true) loads the next enemy with repeatLevel
					// set. The fairy flag is also cleared.
					if(bossFightCountDown <= 0)
					{
						HideBossFightHUD(false);
						
						enemy.OnDie -= OnEnemyDie;
						
						if(EnemyCore.Instance.CurrentEnemyType == EnemyType.BigBoss)
						{
							enemyPool.RemoveBossById(enemyObject.name);
						}
						else if(EnemyCore.Instance.CurrentEnemyType == EnemyType.MiniBoss)
						{
							enemyPool.RemoveMiniBossById(enemyObject.name);
						}
						else
						{
							enemyPool.RemoveEnemy();	
						}
						
						LoadNextLevel(true);
						
						isFairyAppearing = false;
					}
				}
	#endregion Boss
				
				// Show promotion board
				if(!showingPromotionBoard && TutorialManager.Instance.CheckTutorialCompletedById(7))
				{
					// The timer runs only while at least one of the three don't-show flags is
					// still 0, no promotion board is up and tutorial 7 is complete. It counts
					// scaled game time, so it stops whenever timeScale is 0.
					if(PlayerPrefs.GetInt("DONT_SHOW_RATE_OUR_GAME", 0) == 0 || PlayerPrefs.GetInt("DONT_SHOW_FACEBOOK_LIKED", 0) == 0 || PlayerPrefs.GetInt("DONT_SHOW_TWITTER_FOLLOWED", 0) == 0)
					{
						if(promotionTimer > 0)
						{
							promotionTimer -= Time.deltaTime;	
						}
						else
						{
							promotionTimer = promotionTime;
							
							var promotionView = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/PromotionMenuView"));
							promotionView.GetComponent<PromotionViewContoller>().InitView(null, false);
						}
					}
				}
				
				// Save gold balance to the secure store
				if(autoSaveTimer > autoSaveTime)
				{
					AOMStoreInventory.SaveGoldValue();
					autoSaveTimer = 0;
				}
				else
				{
					autoSaveTimer += Time.deltaTime;	
				}
				
	#region TouchDetection
				// Taps are read only on iOS and Android (first touch, Began phase) and in the
				// Windows and macOS editors (left mouse down); other platforms send no taps to
				// checkTouch.
				if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
				{
					if(Input.touchCount > 0)
					{
						if(Input.GetTouch(0).phase == TouchPhase.Began)
						{
							checkTouch(Input.GetTouch(0).position);
						}
					}
				}
				else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
				{
					if(Input.GetMouseButtonDown(0))
					{
						checkTouch(Input.mousePosition);
					}
				}
				
				// Escape or Home first closes an open hidden menu; with none open, the app quits.
				if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
				{	
					if(HiddenMenu.instance != null && HiddenMenu.instance.hiddenMenu.activeSelf)
					{
						HiddenMenu.instance.CloseHiddenMenu();
					}
					else
					{
						Application.Quit();
					}
				}
	#endregion TouchDetection
	
	#region TouchCredit
				if(VersionCheckerManager.Instance.VersionPass && GalleryCore.Instance.OwnedGirls())
				{
					// The recharge runs only while the clock is set and credit is not exactly at
					// max. Whole periods are added and the clock moves forward by exactly those
					// periods, so leftover time carries over. With the clock at T and now at
					// T+7500: gained 7500/3600 = 2, credit +2, clock T+7200. Reaching max stops
					// the clock at 0, and GalleryCore gets credit capped at max.
					if(lastTouch != 0 && touchCredit != maxTouchCredit)
					{
						if(UnitConverter.ConvertToTimestamp(DateTime.Now) - lastTouch >= creditRechangeTime)
						{
							int gainedCredit = (int)(UnitConverter.ConvertToTimestamp(DateTime.Now) - lastTouch) / creditRechangeTime;
							touchCredit += gainedCredit;
							lastTouch = lastTouch + gainedCredit * creditRechangeTime;
							
							if(touchCredit >= maxTouchCredit)
							{
								lastTouch = 0;
								
								if(!fullTouchCreditBtn.activeSelf)
								{
									fullTouchCreditBtn.SetActive(true);	
								}
							}
							else
							{
								if(fullTouchCreditBtn.activeSelf)
								{
									fullTouchCreditBtn.SetActive(false);
								}
							}
							
							galleryCore.TouchCredit = touchCredit >= maxTouchCredit ? maxTouchCredit : touchCredit;
							galleryCore.LastTouch = lastTouch;
						}
					}
					else
					{
						// A stopped clock restarts at the current time; if credit is full it is
						// stopped again straight away, so it only stays running while credit is
						// below max.
						if(lastTouch == 0)
						{
							lastTouch = UnitConverter.ConvertToTimestamp(DateTime.Now);
							galleryCore.LastTouch = lastTouch;
						}
						
						if(touchCredit >= maxTouchCredit)
						{
							lastTouch = 0;
							
							if(!fullTouchCreditBtn.activeSelf)
							{
								fullTouchCreditBtn.SetActive(true);	
							}
							
							galleryCore.LastTouch = lastTouch;
						}
						else
						{
							if(fullTouchCreditBtn.activeSelf)
							{
								fullTouchCreditBtn.SetActive(false);
							}
						}
					}
				}
				
	#endregion TouchCredit
				
	#region BranchNoticeBoard
				// This check runs every frame, so LoadLinkData is called again on each frame while
				// these three conditions hold.
				if(TutorialManager.Instance.CheckTutorialCompletedById(7) && BranchManager.instance.alreadyShowNoticeBoard && !OfflineGoldManager.instance.noticeBoardShowing)
				{
					BranchManager.instance.LoadLinkData();
				}
	#endregion BranchNoticeBoard
			}
		}
		
		private void UpdateRelicBalanceLabel()
		{
			relicIconBalance.GetComponent<Text>().text = UnitConverter.ConverterDoubleToString(AOMStoreInventory.GetRelicBalance());
		}
		
		private void UpdateDiamondBalanceLabel()
		{
			diamondIconBalance.GetComponent<Text>().text = AOMStoreInventory.GetDiamondBalance() + "";
		}
		#endregion UpdateLoop
		
		/// <summary>
		/// Refreshes the cached touch credit values from GalleryCore, which Update's recharge logic
		/// reads and writes.
		/// </summary>
		public void UpdateTouchCredit()
		{
			lastTouch = galleryCore.LastTouch;
			touchCredit = galleryCore.TouchCredit;
			maxTouchCredit = galleryCore.MaxTouchCredit;	
		}
		
		public void ShowDiamondIcon()
		{
			diamondIcon.SetActive(true);
			StartCoroutine(HideDiamondIcon());
		}

#region DiamondPop

		/// <summary>
		/// Read through the static instance and hidden after 2 seconds of scaled time.
		/// </summary>
		private IEnumerator HideDiamondIcon()
		{
			yield return new WaitForSeconds(2.0f);
			instance.diamondIcon.SetActive(false);
		}
#endregion DiamondPop

		/// <summary>
		/// The gallery button's pressed sprite marks a new gallery entry;
		/// ShowBossCharacterFieldGuide swaps it back to the highlighted sprite. Tutorial 7 is
		/// triggered here only when it is not yet complete.
		/// </summary>
		private void ReachedNewGallery()
		{
			galleryButton.GetComponent<Image>().sprite = galleryButton.GetComponent<Button>().spriteState.pressedSprite;	
			
			if(!TutorialManager.Instance.CheckTutorialCompletedById(7))
			{
				TutorialManager.Instance.TriggerTutorial(7);	
			}
		}
		
		#region ArtifactHandler
		/// <summary>
		/// Gold is saved to the store before the async load of the field guide scene, since this
		/// scene's autosave timer ends with it. Tutorial 7 advances only when its receiver was
		/// triggered.
		/// </summary>
		public void ShowBossCharacterFieldGuide()
		{
			SoundManager.instance.PlaySoundWithType(SoundType.ButtonTouch_1);
			
			if(galleryButton.GetComponent<Image>().sprite == galleryButton.GetComponent<Button>().spriteState.pressedSprite)
			{
				galleryButton.GetComponent<Image>().sprite = galleryButton.GetComponent<Button>().spriteState.highlightedSprite;	
			}
			
			loadingScene.SetActive(true);
			loadingScene.GetComponent<TipsManager>().ChangeTips(-1);
			
			if(galleryButton.gameObject.GetComponent<TutorialReceiver>() != null && galleryButton.gameObject.GetComponent<TutorialReceiver>().isTriggered)
			{
				TutorialManager.Instance.UpdateTutorialProgress(7);	
			}
			
			AOMStoreInventory.SaveGoldValue();
			
			Application.LoadLevelAsync("FieldGuideScene");
		}
		#endregion ArtifactHandler
		
		#region BossFightHandler
		/// <summary>
		/// On a boss, pressing counts as a failed fight (its failure effect plays) and the next
		/// enemy loads with repeatLevel set. In the infinity loop without a boss, the enemy is
		/// removed and LoadNextLevel runs with repeatLevel false.
		/// </summary>
		public void BossFightButtonPressed()
		{
			SoundManager.instance.PlaySoundWithType(SoundType.ButtonTouch_1);
			
			EnemyCore Ec = EnemyCore.Instance;
			
			bool bossEncount = Ec.CurrentEnemyType == EnemyType.BigBoss || Ec.CurrentEnemyType == EnemyType.MiniBoss;
			
			if(bossEncount)
			{
				HideBossFightHUD(false);
			}
			
			enemy.OnDie -= OnEnemyDie;
			
			if(EnemyCore.Instance.CurrentEnemyType == EnemyType.BigBoss)
			{
				enemyPool.RemoveBossById(enemyObject.name);
			}
			else if(EnemyCore.Instance.CurrentEnemyType == EnemyType.MiniBoss)
			{
				enemyPool.RemoveMiniBossById(enemyObject.name);
			}
			else
			{
				enemyPool.RemoveEnemy();	
			}	
			
			LoadNextLevel(bossEncount);
		}
		
		/// <summary>
		/// Starts the countdown that Update runs down. The big boss plays effect 3 and the mini
		/// boss plays effect 1; their failure effects in HideBossFightHUD are 4 and 2.
		/// </summary>
		private void BossFightStart()
		{
			bossFightCountDown = EnemyCore.Instance.BossFightCountDown;	
			bossFightCountDownText.gameObject.SetActive(true);
			bossFightTimeline.gameObject.SetActive(true);
			
			// Boss Encount Only
			if(EnemyCore.Instance.CurrentEnemyType == EnemyType.BigBoss)
			{
				bossTextEffect.EffectPlay(3);
			}
			else if(EnemyCore.Instance.CurrentEnemyType == EnemyType.MiniBoss)
			{
				bossTextEffect.EffectPlay(1);
			}
		}
		
		/// <summary>
		/// Setting -1 stops Update's countdown. A relic that cannot be collected yet is removed and
		/// its flag cleared, so the next kill does not unlock it.
		/// </summary>
		private void HideBossFightHUD(bool success)
		{
			bossFightCountDown = -1;
			bossFightCountDownText.gameObject.SetActive(false);
			bossFightTimeline.gameObject.SetActive(false);
			
			// Boss Encount Only
			if(!success)
			{
				if(EnemyCore.Instance.CurrentEnemyType == EnemyType.BigBoss)
				{
					bossTextEffect.EffectPlay(4);	
				}
				else if(EnemyCore.Instance.CurrentEnemyType == EnemyType.MiniBoss)
				{
					bossTextEffect.EffectPlay(2);	
				}
			}
			
			if(!relic.canCollect)
			{
				relic.Disappear();
				relicDropped = false;
			}
		}
		
		/// <summary>
		/// Raised through EventManager; the relic then waits for OnEnemyDie to unlock it.
		/// </summary>
		private void RelicDrop()
		{
			relic.Appear();
			relicDropped = true;
		}
		#endregion BossFightHandler
		
		#region EnemyController
		/// <summary>
		/// The order matters: relic unlock and boss HUD hide come before the kill stat, then OnDie
		/// is unhooked and the enemy leaves the pool before coins drop. LoadNextLevel gets
		/// IsInfinityLoop as repeatLevel.
		/// </summary>
		private void OnEnemyDie()
		{
			EnemyCore Ec = EnemyCore.Instance;
			
			if(relicDropped)
			{
				relic.Unlock();
				relicDropped = false;
			}
			
			if(Ec.CurrentEnemyType == EnemyType.BigBoss || Ec.CurrentEnemyType == EnemyType.MiniBoss)
			{
				HideBossFightHUD(true);
			}
			
			GamePlayStatManager.Instance.EnemyKillWithType(Ec.CurrentEnemyType);
			
			enemy.OnDie -= OnEnemyDie;
			
			if(EnemyCore.Instance.CurrentEnemyType == EnemyType.BigBoss)
			{
				enemyPool.RemoveBossById(enemyObject.name);
			}
			else if(EnemyCore.Instance.CurrentEnemyType == EnemyType.MiniBoss)
			{
				enemyPool.RemoveMiniBossById(enemyObject.name);
			}
			else
			{
				enemyPool.RemoveEnemy();
			}
			
			CoinDrop();
			
			LoadNextLevel(Ec.IsInfinityLoop);
		}
		#endregion EnemyController
		
		
		
		#region CorePart
		/// <summary>
		/// EnemyCore advances before loading, so loadEnemy asks the pool for the new type. Inside
		/// the callback, RefreshStageHUD runs after enemyObject is set, so the enemy name matches
		/// the new enemy. Tutorial 5 advances when a boss appears after its receiver was triggered.
		/// </summary>
		public void LoadNextLevel(bool repeatLevel) 
		{
			EnemyCore.Instance.NextEnemy(repeatLevel);
			
			loadEnemy(delegate() 
			{
				// OnDie is added on every load, and each removal path takes it off first. If the
				// pool hands the same object out again, this prevents OnEnemyDie from running once
				// per earlier load.
				enemy.OnDie += OnEnemyDie;
				
				RefreshStageHUD();
				enemy.Spawn();
				
				if(EnemyCore.Instance.CurrentEnemyType == EnemyType.BigBoss || EnemyCore.Instance.CurrentEnemyType == EnemyType.MiniBoss)
				{
					BossFightStart();
					
					if(bossFightButton.gameObject.GetComponent<TutorialReceiver>() != null && bossFightButton.gameObject.GetComponent<TutorialReceiver>().isTriggered)
					{
						TutorialManager.Instance.UpdateTutorialProgress(5);	
					}
				}
				
				RefreshBossFightButton();
			});
		}

		/// <summary>
		/// When the pool has no current enemy, the callback is skipped, and enemy and enemyObject
		/// keep the values written by the last successful load.
		/// </summary>
		private void loadEnemy(System.Action loadCallback) 
		{
			enemyPool.GetEnemyWithType(EnemyCore.Instance.CurrentEnemyType, delegate() 
			{
				enemyObject = enemyPool.currentEnemy;
				
				if(enemyObject != null)
				{
					enemyObject.SetActive(true);
					enemy = (Enemy)enemyObject.GetComponent(typeof(Enemy));
					
					loadCallback();
				}
			});
		}
		
		/// <summary>
		/// Labels are touched only when the formatted text changes, and the icon moves only when
		/// the text width changes. The icon sits left of the text by half the width plus its own
		/// width: text at x 0, width 120, icon 40 wide puts the icon at -100.
		/// </summary>
		public void RefreshGoldText()
		{
			gold = AOMStoreInventory.GetGoldBalance();
			
			goldString = UnitConverter.ConverterDoubleToString(gold);
			
			if(goldText.text != goldString)
			{
				goldText.text = UnitConverter.ConverterDoubleToString(gold);
				
				float width = goldText.preferredWidth;
				
				if(width != currentGoldTextWidth) 
				{
					Vector3 goldImagePos = goldImage.transform.localPosition;
					goldImagePos.x = goldText.transform.localPosition.x - (width / 2) - goldImage.rectTransform.sizeDelta.x;
					goldImagePos.y = goldText.transform.localPosition.y;
					goldImage.transform.localPosition = goldImagePos;
					
					currentGoldTextWidth = width;
				}
			}
		}
		
		public void GameStart()
		{
			StartCoroutine(PreloadMenu());
			
			GamePlayStatManager.Instance.CheckPendingRewards();	
		}
		
		/// <summary>
		/// Stops Update's work and sets the heroes idle.
		/// </summary>
		private void GameOver()
		{
			gameStarted = false;
			
			HeroManager.instance.SetHeroesIdel();
		}
		
		public void ResetGame()
		{
			// This wipes all PlayerPrefs and the Soomla key-value store before zeroing gold and
			// restarting the game: the battle scene loads afresh, and its start recalculates every
			// core from the wiped store.
			PlayerPrefs.DeleteAll();
			Soomla.KeyValueStorage.Purge();
			
			// Reset gold balance
			AOMStoreInventory.ResetGold(0);
			
			instance.GameOver();
			
			// The settings menu that stopped the clock goes with the scene, so the clock runs again.
			Time.timeScale = 1f;
			// The load is async, so the language event below is raised before the new scene has
			// loaded.
			Application.LoadLevelAsync("MainScene");
			
			EventManager.ChangeLanguage();
		} 
		#endregion CorePart
		
		
		#region EventReaction
		/// <summary>
		/// Every 2D collider under the tap point gets OnTap. With Unity's default SendMessage
		/// options, a hit object without an OnTap receiver reports an error.
		/// </summary>
		private void checkTouch(Vector2 pos) 
		{
			// It's easier for tutorial to add the enemy touch logic here
			
			Vector3 wp = Camera.main.ScreenToWorldPoint(pos);
			Vector2 touchPos = new Vector2(wp.x, wp.y);
			Collider2D[] hit = Physics2D.OverlapPointAll(touchPos);
			if(hit != null)
			{
				for(int i=0; i<hit.Length; i++) 
				{
					Collider2D collider = hit[i];
					collider.transform.gameObject.SendMessage("OnTap");
				}
			}
		}
		
		/// <summary>
		/// The amount comes from GoldDropCore for the current enemy type, read before LoadNextLevel
		/// advances it.
		/// </summary>
		private void CoinDrop()
		{
			goldPool.GetComponent<GoldPool>().GoldDrop(GoldDropCore.Instance.CurrentEnemyGoldDrop());
		}
		
		public void OfflineGoldDrop()
		{
			OfflineGoldManager.instance.OfflineGoldDrop();	
		}
		#endregion EventReaction
		
		
		#region HUD Refresh
		/// <summary>
		/// Also runs on every language change through the event hooked in Awake. The enemy name is
		/// looked up under the object's name plus "_name". A stage above MaxStage is clamped, and
		/// the clamp is written back to EnemyCore.
		/// </summary>
		private void RefreshStageHUD()
		{	
			if(enemyObject != null)
			{
				enemyName.GetComponent<Text>().text = LanguageManager.Instance.GetTextValue(enemyObject.name + "_name") ;
			}
			
			if(EnemyCore.Instance.Stage > EnemyCore.Instance.MaxStage)
			{
				EnemyCore.Instance.Stage = EnemyCore.Instance.MaxStage;
			}
			
			currentStageText.text = EnemyCore.Instance.Stage.ToString();
			RefreshWaveHUD();
		}
		
		private void RefreshWaveHUD()
		{
			// Builds text like "3 / 10" from the current wave and waves per stage.
			sb.Append(EnemyCore.Instance.Wave);
			sb.Append(" / ");
			sb.Append(EnemyCore.Instance.WavePerStage);
			currentWaveText.text = sb.ToString();
			
			sb.Clear();
		}
		
		public void ShowStoryIntro()
		{
			GameObject storyIntroView = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/StoryIntroView"));
			storyIntroView.GetComponent<StoryIntroViewController>().InitView(null, false);
		}
		
		public void ShowEndOfWorld()
		{
			GameObject endWorldObj = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/EndOfWorldOverlayView"));
			endWorldObj.GetComponent<EndOfWorldViewController>().InitView(null, false);
		}
		#endregion HUD Refresh
		
		
		#region Extension
		public void ShowLeaderboard()
		{
			if(SocialManager.Instance != null)
			{
				SocialManager.Instance.ShowLeaderboard();	
			}
		}
		
		public void ShowAchievementTable()
		{
			GameObject menu = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/AchievementMenuView"));
			menu.GetComponent<AchievementMenuViewController>().InitView(null, true);
		}
		
		/// <summary>
		/// The pressed sprite marks a new achievement; HideNewAchievementIcon restores the
		/// highlighted sprite.
		/// </summary>
		private void ShowNewAchievementIcon(StatType type)
		{
			achievementButton.GetComponent<Image>().sprite = achievementButton.GetComponent<Button>().spriteState.pressedSprite;	
		}
		
		public void HideNewAchievementIcon()
		{
            achievementButton.GetComponent<Image>().sprite = achievementButton.GetComponent<Button>().spriteState.highlightedSprite;	
		}
		
		public void SavePlayingDuration()
		{
			// Adds the full span since Awake in seconds on each call.
			GamePlayStatManager.Instance.AddPlayingDuration((DateTime.Now - gameStartTime).TotalSeconds);	
		}
		
		public void ShowSettingMenu()
		{
			var menu = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/SettingMainMenuView"));
			menu.GetComponent<SettingMenuViewController>().InitView(null, true);
		}
		
		/// <summary>
		/// When asked, the achievement table is instantiated first, so the invitation view is
		/// created after it.
		/// </summary>
		public void ShowFacebookInvitationMenu(bool showAchievementTable)
		{
			if(showAchievementTable)
			{
				ShowAchievementTable();
			}
			
			var menu = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/FacebookInvitationMenuView"));
			menu.GetComponent<FacebookInvitationViewController>().InitView(null, true);
		}
		
		public void SwitchMusicOnOff(Text t)
		{
			SoundManager.instance.SwitchMusicOnOff(t);	
		}
		
		public void SwitchSoundOnOff(Text t)
		{
			SoundManager.instance.SwitchSoundOnOff(t);	
		}
		
		/// <summary>
		/// Only two artifacts act here; both recompute from the artifact's current effect value
		/// rather than from the balance passed in.
		/// </summary>
		private void OnArtifactVGBalanceChange(ArtifactVG avg, int balance)
		{	
			// Reduce the rechanrging time of the touch credit
			if(avg.ItemId.Equals(ArtifactAssets.Artifact030.ItemId))
			{	
				ReduceRechargingTime();	
			}
			else if(avg.ItemId.Equals(ArtifactAssets.Artifact031.ItemId))
			{
				IncreaseTouchCreditAmount();	
			}
		}
		
		private void ReduceRechargingTime()
		{
			// An effect of 0.2 gives a recharge time factor of 0.8.
			GalleryCore.Instance.RecalCreditRechargeTime(1 - (float)ArtifactAssets.Artifact030.EffectValue);	
		}
		
		private void IncreaseTouchCreditAmount()
		{
			// The effect is scaled by 100 and truncated: 0.05 becomes 5.
			GalleryCore.Instance.RecalMaxTouchCredit((int)(float)(ArtifactAssets.Artifact031.EffectValue * 100));	
		}
		
		public void ShowAdMob()
		{
			// Does nothing when the ad manager instance is missing.
			if(AdMobManager.instance != null)
			{
				AdMobManager.instance.ShowInterstitial();
			}
		}
		#endregion Extension	
	}
}
