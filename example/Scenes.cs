// The scenes, as LoadingScene, MainScene and FieldGuideScene would hold them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Alritix.AOM.Example.Build;

namespace Alritix.AOM.Example
{
	/// <summary>
	/// Registers the three scenes and the prefabs and bundles the game loads by name.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// Break levels of the ten bosses of the battle (stages where each is fought at its next break).
		/// </summary>
		static int[] BreakLevels(int id)
		{
			// Three break stages per boss id. For example, id 3 gives 15, 130 and 310.
			return new[] { id * 5, 100 + id * 10, 250 + id * 20 };
		}

		/// <summary>
		/// Hands each scene's builder to EngineHost under its name. Host.Start calls this, then
		/// loads LoadingScene.
		/// </summary>
		public static void Register()
		{
			EngineHost.RegisterScene("LoadingScene", Loading);
			EngineHost.RegisterScene("MainScene", Battle);
			EngineHost.RegisterScene("FieldGuideScene", FieldGuide);
			Prefabs.Register();
		}

		/// <summary>
		/// Activates the roots in list order, which is when the components on them wake.
		/// </summary>
		static void Show(List<GameObject> roots)
		{
			foreach (GameObject r in roots)
			{
				r.SetActive(true);
			}
		}

		static Camera MainCamera(List<GameObject> roots)
		{
			// Tagged MainCamera so Camera.main finds it. Each scene makes its own camera, and
			// Host.EnemyPoint relies on Camera.main.
			GameObject cam = Root("Main Camera", roots);
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(540, 960, -10);
			return cam.AddComponent<Camera>();
		}

		#region LoadingScene
		/// <summary>
		/// The persistent managers (each keeps itself over scene loads) and the game's start.
		/// </summary>
		static void Loading()
		{
			List<GameObject> roots = new List<GameObject>();
			MainCamera(roots);
			// Each manager gets its own inactive root, which waits for Show.
			Root("InAppPurchaseManager", roots).AddComponent<InAppPurchaseManager>();
			Root("OfflineGoldManager", roots).AddComponent<OfflineGoldManager>();
			GameObject sound = Root("SoundManager", roots);
			sound.AddComponent<SoundManager>();
			// One AudioSource child per SoundType value, named after the value.
			foreach (SoundType t in Enum.GetValues(typeof(SoundType)))
			{
				Add<AudioSource>(sound, t.ToString());
			}
			foreach (string s in new[] { "CloudDataManager", "VersionCheckerManager", "NoticeService", "SocialManager", "FBManager", "AdMobManager", "BranchManager", "LoadingSceneManager" })
			{
				// GetType returns null for a name the assembly lacks. A missing manager, or one
				// that is not a MonoBehaviour, is skipped without error.
				Type type = typeof(GameManager).Assembly.GetType("Alritix.AOM." + s);
				if (type != null && typeof(MonoBehaviour).IsAssignableFrom(type))
				{
					Root(s, roots).AddComponent(type);
				}
			}
			// The label's parent is the LoadingOverlay root. TipsManager goes on that root and is
			// given the label.
			Text tip = Label(Root("LoadingOverlay", roots), "tipsText");
			tip.transform.parent.gameObject.AddComponent<TipsManager>().tipsText = tip;
			// All roots are activated together at the end, so each manager wakes only after every
			// root exists.
			Show(roots);
		}
		#endregion

		#region MainScene
		/// <summary>
		/// The battle: GameManager and every object its fields name, the heroes, the avatar and the
		/// bottom menus.
		/// </summary>
		static void Battle()
		{
			List<GameObject> roots = new List<GameObject>();
			Camera cam = MainCamera(roots);
			GameObject g = Root("GameManager", roots);
			// Added while its root is inactive, so GameManager's Awake waits for Show and sees
			// every field set below.
			GameManager gm = g.AddComponent<GameManager>();

			// The HUD
			GameObject hud = Obj("HUD", g);
			gm.currentStageText = Label(hud, "currentStageText");
			gm.currentWaveText = Label(hud, "currentWaveText");
			gm.goldText = Label(hud, "goldText");
			gm.goldImage = Add<Image>(hud, "goldImage");
			// These fields are GameObjects, so they get the label's object rather than the Text.
			gm.enemyName = Label(hud, "enemyName").gameObject;
			gm.enemyHPTextObject = Label(hud, "enemyHPText").gameObject;
			gm.sliderObject = Add<Slider>(hud, "enemyHPSlider").gameObject;
			gm.bossFightCountDownText = Label(hud, "bossFightCountDownText");
			// The countdown is hidden, and the timeline starts inactive.
			gm.bossFightCountDownText.gameObject.SetActive(false);
			gm.bossFightTimeline = Add<Slider>(hud, "bossFightTimeline", false);
			gm.diamondIcon = Obj("diamondIcon", hud, false);
			gm.diamondIconBalance = Label(hud, "diamondBalance").gameObject;
			gm.relicIcon = Obj("relicIcon", hud, false);
			gm.relicIconBalance = Label(hud, "relicBalance").gameObject;
			gm.shadowText = Label(hud, "shadowText");

			// The buttons, each wired to the method its name says
			gm.bossFightButton = Btn(hud, "bossFightButton", gm.BossFightButtonPressed, false);
			Localized(Obj("fight_boss", gm.bossFightButton.gameObject), "Label", "btn_fight_boss");
			Localized(Obj("leave_battle", gm.bossFightButton.gameObject), "Label", "btn_leave_battle");
			gm.galleryButton = Btn(hud, "galleryButton", gm.ShowBossCharacterFieldGuide);
			gm.friendsButton = Btn(hud, "friendsButton", () => gm.ShowFacebookInvitationMenu(false));
			gm.settingButton = Btn(hud, "settingButton", gm.ShowSettingMenu);
			// Hides the new-achievement icon before showing the table.
			gm.achievementButton = Btn(hud, "achievementButton", () => { gm.HideNewAchievementIcon(); gm.ShowAchievementTable(); });
			gm.leaderBoardButton = Btn(hud, "leaderBoardButton", gm.ShowLeaderboard);
			foreach (Button b in new[] { gm.bossFightButton, gm.galleryButton, gm.friendsButton })
			{
				// A tutorial notify symbol goes under each of the boss fight, gallery and friends
				// buttons.
				Obj("TutorialNotify_Symbol", b.gameObject);
			}
			gm.offlineGoldDropBtn = Btn(hud, "offlineGoldDropBtn", gm.OfflineGoldDrop, false).gameObject;
			// Starts inactive. Like the gallery button, it opens the gallery.
			gm.fullTouchCreditBtn = Btn(hud, "fullTouchCreditBtn", gm.ShowBossCharacterFieldGuide, false).gameObject;
			gm.menu = Obj("menu", g);
			gm.sprite = Obj("sprite", g);
			gm.prestigeEffect = Obj("prestigeEffect", g, false);
			gm.breakScene = Obj("breakScene", g, false);
			gm.blockScene = Obj("blockScene", g, false);
			// A child of the inactive breakScene, so it stays hidden with it.
			gm.breakCharPosition = Obj("breakCharPosition", gm.breakScene);
			gm.breakSceneChar = Add<SpriteRenderer>(gm.breakScene, "breakSceneChar");
			gm.bgm = Add<AudioSource>(g, "bgm").gameObject;

			// The loading cover, shown until the menus are preloaded
			gm.loadingScene = Obj("loadingScene", g);
			gm.loadingScene.AddComponent<TipsManager>().tipsText = Label(gm.loadingScene, "tipsText");

			// Relic, fairies, gold
			GameObject relic = Obj("Relic", g, false);
			// Box sets the relic's world position to (900, 700) and gives it a 120 by 120
			// collider.
			Box(relic, new Vector3(900, 700, 0), 120);
			gm.relic = relic.AddComponent<Relic>();
			gm.relicForAnimation = Obj("relicForAnimation", g, false);
			gm.relicForAnimation.AddComponent<RelicDropAnimation>();
			gm.fairyTreasureBoxBtn = Fairy(g, "fairyTreasureBoxBtn", 1500);
			GameObject group = Obj("fairyTreasureGroup", g, false);
			TreasureGroupController tg = group.AddComponent<TreasureGroupController>();
			tg.fairies = new TreasureController[5];
			for (int i = 0; i < tg.fairies.Length; i++)
			{
				// Fairies stacked 80 apart: y is 1300, 1380, 1460, 1540 and 1620 for fairy_1 to
				// fairy_5.
				tg.fairies[i] = Fairy(group, "fairy_" + (i + 1), 1300 + i * 80);
			}
			gm.fairyTreasureGroup = group;
			gm.goldPool = Obj("goldPool", g);
			gm.goldPool.transform.position = new Vector3(540, 1000, 0);
			ObjectPool coins = gm.goldPool.AddComponent<ObjectPool>();
			coins.pooledObject = (GameObject)Resources.Load("Host/Coin");
			coins.pooledAmount = 20;
			gm.goldPool.AddComponent<GoldPool>();
			Root("GoldBalanceEventBuffer", roots).AddComponent<GoldBalanceEventBuffer>();
			gm.diamondPool = Obj("diamondPool", g);
			gm.dmgTextObjectPool = Pool(g, "dmgTextObjectPool", "Host/TapDamageText", 20);
			// Damage and coin texts share the TapDamageText prefab, 20 objects each.
			gm.coinTextObjectPool = Pool(g, "coinTextObjectPool", "Host/TapDamageText", 20);
			gm.rechargeAnime = Obj("rechargeAnime", g, false);

			// Boss texts: 1 mini boss encounter, 2 mini boss escaped, 3 boss encounter, 4 boss escaped
			gm.bossTextEffect = Obj("bossTextEffect", hud).AddComponent<BossTextEffectManager>();
			gm.bossTextEffect.effects = new GameObject[4];
			string[] effectKeys = { "boss_text_miniboss_encounter", "boss_text_miniboss_escaped", "boss_text_boss_encounter", "boss_text_boss_escaped" };
			for (int i = 0; i < 4; i++)
			{
				// Effects map to the keys in order: effects[0] is the mini boss encounter,
				// effects[3] the boss escape. Each starts hidden.
				gm.bossTextEffect.effects[i] = Localized(gm.bossTextEffect.gameObject, "effect_" + (i + 1), effectKeys[i]).gameObject;
				gm.bossTextEffect.effects[i].SetActive(false);
			}

			// The enemies' pool: ten bosses with their break levels and ten mini bosses
			GameObject poolObj = Root("EnemyPool", roots);
			poolObj.transform.position = new Vector3(540, 1000, 0);
			EnemyPool pool = poolObj.AddComponent<EnemyPool>();
			pool.bosses = new List<EnemyPool.Boss>();
			for (int i = 1; i <= 10; i++)
			{
				// Boss_001 to Boss_010. For example, Boss_002 breaks at 10, 120 and 290.
				pool.bosses.Add(new EnemyPool.Boss { bossId = "Boss_" + i.ToString("000"), breakLevel = BreakLevels(i) });
			}
			pool.miniBosses = new List<EnemyPool.MiniBoss>();
			for (int i = 1; i <= 10; i++)
			{
				pool.miniBosses.Add(new EnemyPool.MiniBoss { miniBossId = "MiniBoss_" + i.ToString("000") });
			}
			// The chained assignment gives all four kinds the same unit scale.
			pool.bossScale = pool.miniBossScale = pool.treasureChestScale = pool.enemyScale = Vector3.one;
			gm.enemyPool = pool;

			// The heroes
			GameObject heroes = Root("HeroManager", roots);
			HeroManager hm = heroes.AddComponent<HeroManager>();
			hm.mainCamera = cam;
			// One hero object per HeroAssets.Heroes entry.
			hm.heros = new GameObject[HeroAssets.Heroes.Count];
			for (int i = 0; i < hm.heros.Length; i++)
			{
				GameObject h = Obj("Hero_" + (i + 1), heroes, false);
				h.AddComponent<Animator>();
				// Fill gives the Hero blank children for its unassigned fields.
				Fill(h.AddComponent<Hero>());
				foreach (Transform e in h.transform)
				{
					// Hides every child that exists so far. The skill button is made after this
					// loop, so it is the only child that stays active.
					e.gameObject.SetActive(false);
				}
				hm.heros[i] = h;
				// h is a fresh local per iteration, and its index is found at click time. For
				// example, Hero_3 gives 2.
				Btn(Obj("skillButton_" + (i + 1), h), () => hm.DisplayHeroSkillMenu(Array.IndexOf(hm.heros, h)));
			}

			// The name setting panel of the setting menu
			GameObject nameSetting = Root("NameSetting", roots);
			NameSettingManager ns = nameSetting.AddComponent<NameSettingManager>();
			ns.nameField = Add<InputField>(nameSetting, "nameField");
			ns.placeHolder_Text = Label(nameSetting, "placeHolder_Text");
			Btn(nameSetting, "confirmButton", ns.ComfirmSetting);
			Btn(nameSetting, "cancelButton", ns.Cancel);
			// Taken out of roots so Show leaves it hidden. The settings menu's name button
			// activates it.
			roots.Remove(nameSetting);
			nameSetting.SetActive(false);

			AvatarRoot(roots);
			Menus(roots, gm);
			// Runs after every hand-set field, so those are kept. enemy and enemyObject stay null.
			Fill(gm, "enemy", "enemyObject");
			Show(roots);
		}

		static TreasureController Fairy(GameObject parent, string name, float y)
		{
			GameObject f = Obj(name, parent, false);
			// The fairy is placed at its start point, and its 150 by 150 collider moves with it.
			Box(f, new Vector3(-100, y, 0), 150);
			TreasureController t = f.AddComponent<TreasureController>();
			t.startPosition = new Vector3(-100, y, 0);
			// Start and end share y, so the fairy's path runs from x -100 to 1180 at one height.
			t.endPosition = new Vector3(1180, y, 0);
			return t;
		}

		static ObjectPool Pool(GameObject parent, string name, string prefab, int amount)
		{
			ObjectPool p = Obj(name, parent).AddComponent<ObjectPool>();
			// The prefab is loaded by path now; amount sets how many objects the pool holds.
			p.pooledObject = (GameObject)Resources.Load(prefab);
			p.pooledAmount = amount;
			return p;
		}

		/// <summary>
		/// A 2D box collider of that size around the point.
		/// </summary>
		public static void Box(GameObject go, Vector3 pos, float size)
		{
			// Sets the world position. The collider, with its default offset, is size by size and
			// centred on the object.
			go.transform.position = pos;
			BoxCollider2D c = go.AddComponent<BoxCollider2D>();
			c.size = new Vector2(size, size);
		}

		/// <summary>
		/// The avatar with its three effect pools per strike kind; each effect state of its animator
		/// takes an effect from its pool (Effect01).
		/// </summary>
		static void AvatarRoot(List<GameObject> roots)
		{
			GameObject a = Root("Avatar", roots);
			Animator anim = a.AddComponent<Animator>();
			Avatar av = a.AddComponent<Avatar>();
			// Each strike kind gets its own three pools.
			av.attackEffectPools = Effects(a, anim, "Attack", "attack_");
			av.shadowCloneEffectPools = Effects(a, anim, "ShadowClone", "sp02_");
			av.powerOfHoldingPools = Effects(a, anim, "PowerOfHolding", "poh_");
			av.shadowClone = Obj("shadowClone", a, false);
		}

		static ObjectPool[] Effects(GameObject a, Animator anim, string state, string particle)
		{
			ObjectPool[] pools = new ObjectPool[3];
			for (int i = 0; i < pools.Length; i++)
			{
				// For example, the Attack kind gives attack_pool1 to attack_pool3, each of ten
				// Host/Effect objects active for 0.3.
				pools[i] = Pool(a, particle + "pool" + (i + 1), "Host/Effect", 10);
				pools[i].activeTime = 0.3f;
				Effect01 e = new Effect01();
				e.particles = Obj(particle + (i + 1), a, false);
				// The animator states Attack1 to Attack3, and likewise for the other kinds, each
				// get an Effect01 whose particles object is attack_1 to attack_3.
				anim.AddBehaviour(state + (i + 1), e);
			}
			return pools;
		}

		/// <summary>
		/// The panel of the four bottom menus (0 avatar, 1 heroes, 2 moetifacts, 3 shop) with their
		/// open and close buttons.
		/// </summary>
		static void Menus(List<GameObject> roots, GameManager gm)
		{
			GameObject m = Root("HiddenMenu", roots);
			HiddenMenu hidden = m.AddComponent<HiddenMenu>();
			// Starts inactive. The four menus and the close button are its children, so all of
			// them stay hidden with it.
			hidden.hiddenMenu = Obj("hiddenMenu", m, false);
			string[] names = { "AvatarMenu", "HeroMenu", "MoetifactMenu", "ShopMenu" };
			hidden.menus = new GameObject[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				// A per-iteration copy, so button k calls ShowHiddenMenu(k); for example,
				// ShopMenuButton passes 3. The open buttons sit under gm.menu, outside the hidden
				// panel.
				int idx = i;
				hidden.menus[i] = Obj(names[i], hidden.hiddenMenu);
				Btn(gm.menu, names[i] + "Button", () => hidden.ShowHiddenMenu(idx));
			}
			Btn(hidden.hiddenMenu, "closeButton", hidden.CloseHiddenMenu);
		}
		#endregion

		#region FieldGuideScene
		/// <summary>
		/// The gallery: FieldGuideManager with its pool of the 24 bosses (the key-locked ones at -1
		/// until their key is bought) and the overlay container.
		/// </summary>
		static void FieldGuide()
		{
			List<GameObject> roots = new List<GameObject>();
			MainCamera(roots);
			GameObject f = Root("FieldGuideManager", roots);
			FieldGuideManager fm = f.AddComponent<FieldGuideManager>();
			GameObject poolObj = Obj("bossCharacterPool", f);
			poolObj.transform.position = new Vector3(540, 1000, 0);
			fm.bossCharacterPool = poolObj.AddComponent<EnemyPool>();
			fm.bossCharacterPool.bosses = new List<EnemyPool.Boss>();
			for (int i = 1; i <= 24; i++)
			{
				// Bosses 1 to 10 get the battle's break levels. Bosses 11 to 24 get -1 for each of
				// their three stages.
				fm.bossCharacterPool.bosses.Add(new EnemyPool.Boss { bossId = "Boss_" + i.ToString("000"), breakLevel = i <= 10 ? BreakLevels(i) : new[] { -1, -1, -1 } });
			}
			// No mini bosses, and only the boss scale is set.
			fm.bossCharacterPool.miniBosses = new List<EnemyPool.MiniBoss>();
			fm.bossCharacterPool.bossScale = Vector3.one;
			fm.loadingOverlay_Group = Obj("loadingOverlay_Group", f);
			fm.loadingOverlay_Group.AddComponent<TipsManager>().tipsText = Label(fm.loadingOverlay_Group, "tipsText");
			fm.bgm = Add<AudioSource>(f, "bgm").gameObject;
			// The overlay container is a child of its own Canvas root.
			Obj("Overlay_Container_Group", Root("Canvas", roots));
			Show(roots);
		}
		#endregion
	}
}
