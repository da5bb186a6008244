// The prefabs, bundles and assets that the game loads by name.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Alritix.AOM.Example.Build;

namespace Alritix.AOM.Example
{
	/// <summary>
	/// Registers each prefab with the children and components its code looks up.
	/// </summary>
	public static class Prefabs
	{
		/// <summary>
		/// Path prefix of every overlay view. View joins it with the view's name both for the
		/// registered prefab and for its Views entry, so the two paths match. Host.Click uses the
		/// same prefix when it opens an overlay that has no entry.
		/// </summary>
		const string Overlay = "UI/Prefab/Overlay/";
		/// <summary>
		/// Prefix of the gallery's prefabs. The FieldGuideSelectionObj builder also loads
		/// CharacterButton back through it.
		/// </summary>
		const string Guide = "UI/Prefab/FieldGuide/";

		/// <summary>
		/// The overlay prefab of each view class, for `click CLASS METHOD` on a view not yet open.
		/// </summary>
		public static readonly Dictionary<Type, string> Views = new Dictionary<Type, string>();

		/// <summary>
		/// Registers a builder rather than a built object. Nothing is made until the delegate runs,
		/// so whatever a builder reads, such as GameManager.instance in the settings view, is read
		/// at build time, not at registration.
		/// </summary>
		static void Prefab(string path, Func<GameObject> build)
		{
			EngineHost.RegisterPrefab(path, build);
		}

		/// <summary>
		/// An overlay view: the controller with its fields filled, and a close button.
		/// </summary>
		static void View<T>(string name, Action<GameObject, T> extra = null) where T : UIOverlayViewController
		{
			// Lets Host.Click open this overlay by class name. A second View call with the same
			// class would replace the path, because the indexer overwrites.
			Views[typeof(T)] = Overlay + name;
			Prefab(Overlay + name, () =>
			{
				// Made inactive so the controller's Awake waits until the title, the extra
				// children and the filled fields exist. The SetActive(true) at the end wakes it.
				GameObject go = Obj(name, null, false);
				T v = go.AddComponent<T>();
				// The title's key is the view name plus _title. For example, StoryIntroView gives
				// StoryIntroView_title.
				Localized(go, "title", name + "_title");
				if (extra != null)
				{
					// Extra runs before Fill. Anything it assigns is then non-null, and Fill skips
					// non-null fields, so the hand-made buttons and objects are kept.
					extra(go, v);
				}
				Fill(v);
				// The close button comes after Fill and is only wired to CloseView, not stored in
				// any field.
				Btn(go, "closeButton", v.CloseView);
				go.SetActive(true);
				return go;
			});
		}

		/// <summary>
		/// Apart from the fonts and sprites of Assets, this only registers builders.
		/// Scenes.Register calls it after registering the three scenes, and before Host.Start loads
		/// LoadingScene.
		/// </summary>
		public static void Register()
		{
			Assets();
			Overlays();
			FieldGuidePages();
			Monsters();
		}

		#region Assets
		static void Assets()
		{
			// One Font per language code, registered under Fonts/ plus the code. Each font is also
			// named after its code.
			foreach (string f in new[] { "ja", "en", "zh3", "ko2" })
			{
				EngineHost.RegisterAsset("Fonts/" + f, new Font(f));
			}
			// One diamond-table sprite name per game item id, in the order of
			// AOMAssets.GameItemVGs.
			List<string> keys = new List<string>();
			foreach (GameItemVG item in AOMAssets.GameItemVGs)
			{
				keys.Add(item.ItemId);
			}
			Sheet("Sprites/table_ui_diamond/table_ui_diamond", keys);
			List<string> ar = new List<string>();
			foreach (ArtifactVG a in ArtifactAssets.Artifacts)
			{
				ar.Add(a.ItemId);
			}
			// The artifact table sheet is registered here, before frame is added to the list.
			Sheet("Sprites/table_ui_artifact/table_ui_artifact", ar);
			// The grid's sheet holds one frame after the artifacts' icons.
			ar.Add("frame");
			// This reuses the same list, so only the icon sheet gets the extra frame entry. For N
			// artifacts it registers N + 1 sprites.
			Sheet("Sprites/overlay_icon_artifact/overlay_icon_artifact", ar);
		}

		/// <summary>
		/// A sprite sheet: one sprite per name, served by LoadAll.
		/// </summary>
		static void Sheet(string path, List<string> names)
		{
			foreach (string n in names)
			{
				// Each sprite is loaded from path/name and then registered back under the same
				// path.
				Sprite s = Resources.Load<Sprite>(path + "/" + n);
				// Renamed to the bare name, so a lookup by name among the sheet's sprites matches
				// the item id.
				s.name = n;
				EngineHost.RegisterAsset(path + "/" + n, s);
			}
		}
		#endregion

		#region Overlays
		static void Overlays()
		{
			View<StoryIntroViewController>("StoryIntroView");
			View<EndOfWorldViewController>("EndOfWorldOverlayView");
			View<AchievementMenuViewController>("AchievementMenuView");
			View<SettingMenuViewController>("SettingMainMenuView", (go, v) =>
			{
				Btn(go, "languageButton", v.ShowLanguageMenu);
				// The label text starts from the saved music preference. A missing key reads as 1,
				// so a fresh install shows ON; any value other than 1 shows OFF.
				Text music = Label(Btn(go, "musicButton", null).gameObject, "label", PlayerPrefs.GetInt(SoundManager.PP_MUSIC_ON, 1) == 1 ? "ON" : "OFF");
				// The label's parent is the button just made, so this wires the music button. The
				// label itself is the argument to SwitchMusicOnOff.
				music.transform.parent.GetComponent<Button>().onClick.AddListener(() => GameManager.instance.SwitchMusicOnOff(music));
				Text sound = Label(Btn(go, "soundButton", null).gameObject, "label", PlayerPrefs.GetInt(SoundManager.PP_SOUND_ON, 1) == 1 ? "ON" : "OFF");
				sound.transform.parent.GetComponent<Button>().onClick.AddListener(() => GameManager.instance.SwitchSoundOnOff(sound));
				// Battle leaves NameSetting hidden. This button looks it up by name at click time
				// and activates it.
				Btn(go, "nameButton", () => EngineHost.AllObjects().Find(o => o.name == "NameSetting").SetActive(true));
				Btn(go, "referralButton", () => v.LoadOverlayView("ReferralMenuView", false, false));
				// A method group binds GameManager.instance when this builder runs, so the
				// settings view can be built only while a GameManager exists. The Facebook
				// button's lambda, by contrast, reads the instance at click time.
				Btn(go, "achievementButton", GameManager.instance.ShowAchievementTable);
				Btn(go, "facebookButton", () => GameManager.instance.ShowFacebookInvitationMenu(false));
				Btn(go, "leaderBoardButton", GameManager.instance.ShowLeaderboard);
				Btn(go, "resetButton", GameManager.instance.ResetGame);
			});
			View<FacebookInvitationViewController>("FacebookInvitationMenuView");
			View<RubInstructionViewController>("RubInstructionView");
			View<UIOverlayViewController>("BossFailedMenuView");
			View<ReparationViewController>("ReparationMenuView", (go, v) => Btn(go, "claimButton", v.ClaimReparation));
			View<HeroDeadViewController>("HeroReviveMenuView", (go, v) => Btn(go, "reviveButton", v.ReviveHero));
			View<HeroSkillDetailViewController>("HeroSkillMenuView", (go, v) =>
			{
				// Four slots: labels skillName_1 to skillName_4. Each label has its lock object as
				// a child.
				v.skillNames = new Text[4];
				v.skillLocks = new GameObject[4];
				for (int i = 0; i < 4; i++)
				{
					v.skillNames[i] = Label(go, "skillName_" + (i + 1));
					v.skillLocks[i] = Obj("skillLock_" + (i + 1), v.skillNames[i].gameObject);
				}
			});
			View<SalvageConfirmViewController>("SalvageConfirmMenuView", (go, v) => Btn(go, "confirmButton", v.ConfirmSalvage));
			View<LanguageMenuViewController>("LanguageMenuView", (go, v) =>
			{
				// Each foreach iteration has its own code variable, so every language button
				// passes its own code to ChangeLanguage.
				foreach (string code in new[] { "en", "ja", "zh-cht", "ko" })
				{
					Btn(go, code, () => v.ChangeLanguage(code));
				}
			});
			View<ReferralViewController>("ReferralMenuView", (go, v) => Btn(go, "shareButton", v.ShareReferralCode));
			View<PrestigeDetailViewController>("PrestigeMenuView", (go, v) =>
			{
				// The controller keeps the confirm button's object, not the Button.
				v.confirmBtn = Btn(go, "confirmBtn", v.Prestige).gameObject;
			});
			View<NoticeDynamicMenuViewController>("NoticeDynamicMenuView", (go, v) =>
			{
				// The content image is stored as its GameObject.
				v.contentImage = Add<Image>(go, "contentImage").gameObject;
				Btn(go, "nextButton", v.ButtonPress);
				Btn(go, "urlButton", v.GotoURL);
			});
			View<NoticeBoardViewController>("NoticeMenuView", (go, v) =>
			{
				// Three pages, each with its own title, next button and don't-show toggle. The
				// page and toggle lists are filled in the same order, so index k of one belongs to
				// index k of the other.
				v.page = new List<GameObject>();
				v.dontShowToggle = new List<Toggle>();
				for (int i = 1; i <= 3; i++)
				{
					int p = i;
					GameObject page = Obj("page_" + i, go);
					Localized(page, "title", "notice_title_" + i);
					Toggle t = Add<Toggle>(page, "dontShowToggle_" + i);
					// Each page's toggle starts off.
					t.isOn = false;
					Btn(page, "nextButton", v.ChangeContent);
					v.page.Add(page);
					v.dontShowToggle.Add(t);
				}
			});
			View<PromotionViewContoller>("PromotionMenuView", (go, v) =>
			{
				v.icons = new List<Sprite>();
				v.btns = new List<GameObject>();
				// The button names double as sprite names under Sprites/promotion, so icons[i] and
				// btns[i] belong to the same promotion. Every button calls PressPromotion.
				string[] names = { "rateButton", "likeButton", "followButton" };
				for (int i = 0; i < 3; i++)
				{
					v.icons.Add(Resources.Load<Sprite>("Sprites/promotion/" + names[i]));
					v.btns.Add(Btn(go, names[i], v.PressPromotion).gameObject);
				}
				v.dontShowToggle = Add<Toggle>(go, "dontShowToggle");
				v.dontShowToggle.isOn = false;
			});
			View<MoetifactGachaResultViewController>("MoetifactGachaResultMenuView", (go, v) =>
			{
				// The animator sits on the view object itself, not on a child.
				v.mfAnimator = go.AddComponent<Animator>();
				Btn(go, "okButton", v.OffGachaResult);
			});
			View<MoetifactDetailViewController>("MoetifactMenuView", (go, v) =>
			{
				v.salvageBtn = Btn(go, "salvageBtn", v.SalvageMoetifact).gameObject;
				Btn(go, "shopButton", v.OpenShopMenu);
			});
			View<MoetifactMenuViewController>("MoetifactListMenuView", (go, v) =>
			{
				// The grid the list view lays its cells into, with a shop button beside it.
				v.objListLayoutGrid = Add<GridLayoutGroup>(go, "objListLayoutGrid");
				v.objListLayoutGrid.cellSize = new Vector2(200, 200);
				Btn(go, "shopButton", v.OpenShopMenu);
			});
			View<IntimacyLevelRewardViewController>("IntimacyLevelRewardView", (go, v) =>
			{
				// Two arrays of four labels each: rewardDesc_Diamond_1 to 4 and rewardDesc_Relic_1
				// to 4.
				v.rewardDesc_Diamond = new Text[4];
				v.rewardDesc_Relic = new Text[4];
				for (int i = 0; i < 4; i++)
				{
					v.rewardDesc_Diamond[i] = Label(go, "rewardDesc_Diamond_" + (i + 1));
					v.rewardDesc_Relic[i] = Label(go, "rewardDesc_Relic_" + (i + 1));
				}
			});

			// The diamond shop: a pack button goes to billing.
			Prefab("UI/Prefab/ShopOverlay/ShopMenu", () =>
			{
				// One button per currency pack, named by its item id, with a price label. Pressing
				// it calls StoreInventory.BuyItem with that id.
				GameObject go = Obj("ShopMenu");
				foreach (Soomla.Store.VirtualCurrencyPack pack in Soomla.Store.StoreInfo.CurrencyPacks)
				{
					// Copied to a local, so each listener keeps its own pack's id.
					string id = pack.ItemId;
					Label(Btn(go, id, () => Soomla.Store.StoreInventory.BuyItem(id)).gameObject, "price", AOMAssets.CurrencyPackMarketPriceAndCurrency(id));
				}
				// Closing destroys the menu object rather than hiding it.
				Btn(go, "closeButton", () => UnityEngine.Object.Destroy(go));
				return go;
			});

			// An artifact of the grid: its icon opens the detail view.
			Prefab("UI/Prefab/MoetifactSelectionObj", () =>
			{
				GameObject go = Obj("MoetifactSelectionObj", null, false);
				MoetifactAndShopCellController c = go.AddComponent<MoetifactAndShopCellController>();
				// Btn adds the Image and Button to this object, and the click goes to this cell's
				// own controller.
				Btn(go, () => c.OpenArtifactMenu());
				go.SetActive(true);
				return go;
			});

			// The damage and coin texts of the battle's pools
			Prefab("Host/TapDamageText", () =>
			{
				GameObject go = Obj("TapDamageText", null, false);
				// The Text sits on the same object as TapDamageText and is handed over before
				// activation. Battle uses this prefab for both the damage and the coin text pools.
				go.AddComponent<TapDamageText>().textObject = go.AddComponent<Text>();
				go.SetActive(true);
				return go;
			});
			Prefab("Host/Coin", () => Obj("Coin"));
			Prefab("Host/Effect", () => Obj("Effect"));
			// The CharacterView builder loads this by path for its heart pool.
			Prefab("Host/Heart", () =>
			{
				GameObject go = Obj("Heart");
				go.AddComponent<HeartEffectObj>();
				return go;
			});
		}
		#endregion

		#region FieldGuide
		static void FieldGuidePages()
		{
			Prefab(Guide + "FieldGuideView", () =>
			{
				GameObject go = Obj("FieldGuideView", null, false);
				FieldGuideViewController v = go.AddComponent<FieldGuideViewController>();
				v.fieldGuideLayoutGrid = Add<GridLayoutGroup>(go, "fieldGuideLayoutGrid");
				v.fieldGuideLayoutGrid.cellSize = new Vector2(1080, 1400);
				v.fieldGuideLayoutGrid.spacing = new Vector2(20, 0);
				// Taken from the grid's own object, so the layout rect and the grid describe one
				// object.
				v.fieldGuideLayoutRect = v.fieldGuideLayoutGrid.GetComponent<RectTransform>();
				// The scroll view is a separate child, given the same 1080 by 1400 size as one
				// grid cell.
				v.fieldGuideScrollViewRect = Add<RectTransform>(go, "fieldGuideScrollView");
				v.fieldGuideScrollViewRect.sizeDelta = new Vector2(1080, 1400);
				// The watch-ad button starts inactive.
				v.watchAdButton = Btn(go, "watchAdButton", v.ShowRubAdMenuOverlay, false).gameObject;
				// Starts inactive. The time, max and count texts below are its children, so they
				// stay hidden with it.
				v.ios_reject = Obj("ios_reject", go, false);
				v.timeText = Label(v.ios_reject, "timeText");
				v.timeMaxText = Localized(v.ios_reject, "timeMaxText", "gallery_touch_credit_max");
				v.countText = Label(v.ios_reject, "countText");
				// Runs after the hand-set fields, so only the fields still unassigned get blank
				// children.
				Fill(v);
				Btn(go, "backButton", v.BackToBattleScene);
				go.SetActive(true);
				return go;
			});
			Prefab(Guide + "FieldGuideSelectionObj", () =>
			{
				GameObject go = Obj("FieldGuideSelectionObj", null, false);
				FieldSelectionController c = go.AddComponent<FieldSelectionController>();
				c.characterContainer = Obj("characterContainer", go);
				c.characterLayoutGrid = Add<GridLayoutGroup>(c.characterContainer, "characterLayoutGrid");
				// Loaded by path when this builder runs, not at registration. The CharacterButton
				// builder registered below is therefore already in place by then.
				c.characterButtonPrefab = (GameObject)Resources.Load(Guide + "CharacterButton");
				go.SetActive(true);
				return go;
			});
			Prefab(Guide + "CharacterButton", () =>
			{
				GameObject go = Obj("CharacterButton", null, false);
				CharacterSelectionController c = go.AddComponent<CharacterSelectionController>();
				Btn(go, () => c.SelectCharacter());
				// Btn has just added an Image to this object, so thm gets the button's own image.
				c.thm = go.GetComponent<Image>();
				c.tutorialNotify_Symbol = Obj("TutorialNotify_Symbol", go, false);
				// The key-lock button starts inactive. Its Image, added by Btn, becomes
				// keyLockIcon.
				c.btnKeyLock = Btn(go, "btnKeyLock", null, false).gameObject;
				c.keyLockIcon = c.btnKeyLock.GetComponent<Image>();
				Fill(c);
				go.SetActive(true);
				return go;
			});
			Prefab(Guide + "PaginationObj", () =>
			{
				GameObject go = Obj("PaginationObj");
				// The page marker's highlight child starts hidden.
				Obj("highlight", go, false);
				return go;
			});
			Prefab(Guide + "BuyItemOverlay", () =>
			{
				GameObject go = Obj("BuyItemOverlay", null, false);
				BuyItemOverlayController c = go.AddComponent<BuyItemOverlayController>();
				// Only the gem button is stored. The money and close buttons are just wired.
				c.btnGem = Btn(go, "btnGem", c.CostGems);
				Btn(go, "btnMoney", c.CostMoney);
				Btn(go, "closeButton", c.CloseShop);
				Fill(c);
				go.SetActive(true);
				return go;
			});
			Prefab(Guide + "CharacterView", () =>
			{
				GameObject go = Obj("CharacterView", null, false);
				BossCharacterViewController v = go.AddComponent<BossCharacterViewController>();
				v.pointLevelUp_Animator = Add<Animator>(go, "pointLevelUp");
				// The reward OK button is a child of the pointLevelUp object.
				Btn(v.pointLevelUp_Animator.gameObject, "rewardOkButton", v.CloseRewardOverlay);
				v.characterPointLevel = new GameObject[5];
				for (int i = 0; i < 5; i++)
				{
					// A fresh local per iteration, so each level button selects its own index. The
					// first passes 1, the fifth 5; capturing i would give every button the final
					// loop value.
					int idx = i + 1;
					GameObject lv = Btn(go, "characterPointLevel_" + idx, () => v.SelectBossCharacterIndex(idx)).gameObject;
					Obj("Lock", lv);
					// Every level except the first gets an UnlockStage label.
					if (i > 0)
					{
						Label(lv, "UnlockStage");
					}
					v.characterPointLevel[i] = lv;
				}
				GameObject hearts = Obj("heartEffectLayout_Group", go);
				v.heartEffectLayout_Group = hearts;
				// The heart pool is a child of the heart layout group. Its pooled object is the
				// Host/Heart prefab registered in Overlays.
				v.heartObjectPool = Obj("heartObjectPool", hearts).AddComponent<ObjectPool>();
				v.heartObjectPool.pooledObject = (GameObject)Resources.Load("Host/Heart");
				v.watchAdButton = Btn(go, "watchAdButton", v.ShowRubAdMenuOverlay, false).gameObject;
				Btn(go, "rewardTableButton", v.ShowRewardTable);
				Btn(go, "rubInstructionButton", v.ShowRubInstructionOverlay);
				// Back reloads the FieldGuideView page.
				Btn(go, "backButton", () => v.LoadPagePanel("FieldGuideView"));
				Fill(v);
				go.SetActive(true);
				return go;
			});
			Prefab("Background/CharacterView_Background", () => Obj("CharacterView_Background"));
		}
		#endregion

		#region Monsters
		/// <summary>
		/// The enemies (Enemy_000 is the treasure chest), the mini bosses and each girl's boss, her
		/// break artwork and thumbnails, and the death effects.
		/// </summary>
		static void Monsters()
		{
			// Enemy_000 to Enemy_018: nineteen names, padded to three digits by the "000" format.
			for (int i = 0; i < 19; i++)
			{
				// Declared inside the loop, so each registered lambda builds its own name.
				string n = "Enemy_" + i.ToString("000");
				EngineHost.RegisterBundleAsset("enemy-bundle", n, () => Monster(n, false));
			}
			// Mini bosses Mt_001 to Mt_013 in mini_moetan-bundle.
			for (int i = 1; i <= 13; i++)
			{
				string n = "Mt_" + i.ToString("000");
				EngineHost.RegisterBundleAsset("mini_moetan-bundle", n, () => Monster(n, false));
			}
			for (int i = 1; i <= 24; i++)
			{
				// The bundle comes from the numeric id, so each girl's boss and her sprites
				// register under her own bundle.
				string id = i.ToString("000"), bundle = AOMAssetBundlesConstant.MoetanBundleNameById(i);
				EngineHost.RegisterBundleAsset(bundle, "Boss_" + id, () => Monster("Boss_" + id, true));
				foreach (string s in new[] { "_base01", "_base02", "_base03", "_base04", "_thm_unloc", "_thm_loc" })
				{
					// Six sprites per girl. For example, id 7 gives mo_007_base01 through
					// mo_007_thm_loc, each loaded from Monster/ under the same name.
					string sprite = "mo_" + id + s;
					EngineHost.RegisterBundleAsset(bundle, sprite, () => Resources.Load<Sprite>("Monster/" + sprite));
				}
			}
			Prefab("Monster/Prefab/Boss/soul_effect", () =>
			{
				// Kept inactive until both the Animator and SoulAnimationEffect are on it.
				GameObject go = Obj("soul_effect", null, false);
				go.AddComponent<Animator>();
				go.AddComponent<SoulAnimationEffect>();
				go.SetActive(true);
				return go;
			});
			Prefab("Monster/Prefab/Enemy/enemy_explosion02", () => Obj("enemy_explosion02"));
		}

		/// <summary>
		/// An enemy: animators, the Enemy, and its tappable EnemyBody with the sprite and collider.
		/// </summary>
		static GameObject Monster(string name, bool boss)
		{
			// Built inactive so Enemy wakes only after its fields are set.
			GameObject go = Obj(name, null, false);
			go.AddComponent<Animator>();
			GameObject body = Obj("EnemyBody", go);
			SpriteRenderer sr = body.AddComponent<SpriteRenderer>();
			// The sprite comes from Monster/ plus the name. For example, Boss_003 loads
			// Monster/Boss_003.
			sr.sprite = Resources.Load<Sprite>("Monster/" + name);
			if (boss)
			{
				// Bosses get a polygon with corners at plus or minus 250 and 300, which makes a
				// 500 by 600 rectangle centred on the body. Other enemies get a 400 by 400 box.
				body.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-250, -300), new Vector2(250, -300), new Vector2(250, 300), new Vector2(-250, 300) };
			}
			else
			{
				body.AddComponent<BoxCollider2D>().size = new Vector2(400, 400);
			}
			// The collider and EnemyBody share the body object, the child that Host.EnemyPoint
			// finds through GetComponentInChildren<Collider2D>.
			body.AddComponent<EnemyBody>();
			Enemy e = go.AddComponent<Enemy>();
			e.spriteRenderer = sr;
			// Records the sprite as it was loaded.
			e.originalSprite = sr.sprite;
			// A second animator on the body, separate from the one on the enemy root.
			e.monsterAnim = body.AddComponent<Animator>();
			e.monsterGirl = Obj("monsterGirl", go);
			e.breakEffect = Obj("breakEffect", go, false);
			e.deadEffect = Obj("deadEffect", go, false);
			// Three entries each, as many as the break levels that Scenes gives each boss.
			e.breakCharPosX = new List<float> { 0, 0, 0 };
			e.breakCharPosY = new List<float> { 0, 0, 0 };
			e.BossOnHitSound = new List<SoundType> { SoundType.HandCaress_1 };
			go.SetActive(true);
			return go;
		}
		#endregion
	}
}
