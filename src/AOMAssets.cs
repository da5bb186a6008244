using System.Collections.Generic;
using System.Linq;
using Soomla.Store;

namespace Alritix.AOM
{
	/// <summary>
	/// The store's assets, given to SoomlaStore.Initialize at the start: the currencies, the avatar
	/// level and active skills, the game items bought with diamonds, the keys sold for money and
	/// the diamond packs.
	/// </summary>
	public class AOMAssets : IStoreAssets
	{
		#region Currencies
		public const string DIAMOND_CURRENCY_ITEM_ID = "currency_diamond";

		/// <summary>
		/// The diamonds the player owns (AOMStoreInventory's balance, and the price of game items).
		/// </summary>
		public static readonly VirtualCurrency DiamondCurrency = new VirtualCurrency(DIAMOND_CURRENCY_ITEM_ID);
		public static readonly VirtualCurrency RelicCurrency = new VirtualCurrency("currency_relic");

		/// <summary>
		/// What the diamond packs give: the tally of diamonds bought with money. The bought diamonds
		/// reach DiamondCurrency through InAppPurchaseManager (AOMStoreInventory.UpdateDiamondBalance).
		/// </summary>
		public static readonly VirtualCurrency BoughtDiamondCurrency = new VirtualCurrency("currency_bought_diamond");
		#endregion

		#region Avatar
		public static readonly LevelUpVG AvatarLevelVG = new LevelUpVG("avatar_level", 800, 1);

		// Effects at level 1 and per level: Heavenly Strike deals that many taps, Shadow Clone taps
		// per second, Critical Strike adds critical chance, War Cry, Berserker Rage and Hand of
		// Midas are the fractions of DamageFormulas.
		public static readonly AvatarActiveSkillVG HeavenlyStrikeASVG = new AvatarActiveSkillVG("skill_heavenly_strike", 6, 0f, 600f, 140, 70);
		public static readonly AvatarActiveSkillVG ShadowCloneASVG = new AvatarActiveSkillVG("skill_shadow_clone", 6, 30f, 600f, 7, 3);
		public static readonly AvatarActiveSkillVG CriticalStrikeASVG = new AvatarActiveSkillVG("skill_critical_strike", 6, 30f, 1800f, 0.17, 0.03);
		public static readonly AvatarActiveSkillVG WarCryASVG = new AvatarActiveSkillVG("skill_war_cry", 6, 30f, 1800f, 1.5, 0.5);
		public static readonly AvatarActiveSkillVG BerserkerRageASVG = new AvatarActiveSkillVG("skill_berserker_rage", 6, 30f, 1800f, 0.7, 0.3);
		public static readonly AvatarActiveSkillVG HandOfMidasASVG = new AvatarActiveSkillVG("skill_hand_of_midas", 7, 30f, 3600f, 0.15, 0.05);

		/// <summary>
		/// The active skills; a save lists their levels in this order.
		/// </summary>
		public static readonly List<AvatarActiveSkillVG> AvatarActiveSkillVGs = new List<AvatarActiveSkillVG>
		{
			HeavenlyStrikeASVG, ShadowCloneASVG, CriticalStrikeASVG, WarCryASVG, BerserkerRageASVG, HandOfMidasASVG,
		};
		#endregion

		#region Game items
		public static readonly GameItemVG MakeItRainGIVG = new GameItemVG("item_make_it_rain", 50);
		public static readonly GameItemVG SkillRefreshGIVG = new GameItemVG("item_skill_refresh", 30);
		public static readonly GameItemVG PowerOfHoldingGIVG = new GameItemVG("item_power_of_holding", 40);
		public static readonly GameItemVG DoomGIVG = new GameItemVG("item_doom", 60);
		public static readonly GameItemVG GuardianShieldGIVG = new GameItemVG("item_guardian_shield", 100);
		public static readonly GameItemVG AnotherWorldKeyGIVG = new GameItemVG("key_another_world", 500);
		public static readonly GameItemVG SchoolKeyGIVG = new GameItemVG("key_school", 500);
		public static readonly GameItemVG ForestKeyGIVG = new GameItemVG("key_forest", 500);
		public static readonly GameItemVG SummerKeyGIVG = new GameItemVG("key_summer", 500);

		public static readonly List<GameItemVG> GameItemVGs = new List<GameItemVG>
		{
			MakeItRainGIVG, SkillRefreshGIVG, PowerOfHoldingGIVG, DoomGIVG, GuardianShieldGIVG,
			AnotherWorldKeyGIVG, SchoolKeyGIVG, ForestKeyGIVG, SummerKeyGIVG,
		};
		#endregion

		#region Market products
		/// <summary>
		/// The keys sold for money, with the ids of the key game items. A lifetime good keeps its
		/// balance apart from the game item of the same id: buying the product is not owning the
		/// key (InAppPurchaseManager gives the key item).
		/// </summary>
		public static readonly List<VirtualGood> NonConsumableItems = new List<VirtualGood>
		{
			new LifetimeVG(AnotherWorldKeyGIVG.ItemId, new PurchaseWithMarket(AnotherWorldKeyGIVG.ItemId, 2.99)),
			new LifetimeVG(SchoolKeyGIVG.ItemId, new PurchaseWithMarket(SchoolKeyGIVG.ItemId, 2.99)),
			new LifetimeVG(ForestKeyGIVG.ItemId, new PurchaseWithMarket(ForestKeyGIVG.ItemId, 2.99)),
			new LifetimeVG(SummerKeyGIVG.ItemId, new PurchaseWithMarket(SummerKeyGIVG.ItemId, 2.99)),
		};

		/// <summary>
		/// The key product of the first version; its purchase was kept as a PlayerPrefs flag under
		/// its id, which GameManager turns into the Another World key.
		/// </summary>
		public static readonly VirtualGood KEY_OF_WORLD_001 = new LifetimeVG("key_of_world_001", new PurchaseWithMarket("key_of_world_001", 2.99));

		private static readonly VirtualCurrencyPack[] DIAMOND_PACKS =
		{
			new VirtualCurrencyPack("diamonds_500", 500, BoughtDiamondCurrency.ItemId, new PurchaseWithMarket("diamonds_500", 4.99)),
			new VirtualCurrencyPack("diamonds_1200", 1200, BoughtDiamondCurrency.ItemId, new PurchaseWithMarket("diamonds_1200", 9.99)),
			new VirtualCurrencyPack("diamonds_3100", 3100, BoughtDiamondCurrency.ItemId, new PurchaseWithMarket("diamonds_3100", 24.99)),
			new VirtualCurrencyPack("diamonds_6500", 6500, BoughtDiamondCurrency.ItemId, new PurchaseWithMarket("diamonds_6500", 49.99)),
			new VirtualCurrencyPack("diamonds_14000", 14000, BoughtDiamondCurrency.ItemId, new PurchaseWithMarket("diamonds_14000", 99.99)),
		};
		#endregion

		#region IStoreAssets
		public VirtualCurrency[] GetCurrencies()
		{
			return new VirtualCurrency[] { DiamondCurrency, RelicCurrency, BoughtDiamondCurrency };
		}

		/// <summary>
		/// The money products come first, so that a key id names its product in the store
		/// (StoreInventory.BuyItem buys it with money); the game items are bought through BuyOne.
		/// </summary>
		public VirtualGood[] GetGoods()
		{
			List<VirtualGood> goods = new List<VirtualGood>(NonConsumableItems);
			goods.Add(KEY_OF_WORLD_001);
			goods.AddRange(GameItemVGs.Cast<VirtualGood>());
			return goods.ToArray();
		}

		public VirtualCurrencyPack[] GetCurrencyPacks()
		{
			return DIAMOND_PACKS;
		}
		#endregion

		#region Market prices
		public static double CurrencyPackMarketPrice(string itemId)
		{
			return PackMarketItem(itemId).Price;
		}

		public static double ProductMarketPrice(string itemId)
		{
			return ProductMarketItem(itemId).Price;
		}

		/// <summary>
		/// The pack's price with its currency, as the market shows it (e.g. "$9.99").
		/// </summary>
		public static string CurrencyPackMarketPriceAndCurrency(string itemId)
		{
			return PackMarketItem(itemId).MarketPriceAndCurrency;
		}

		public static string ProductMarketPriceAndCurrency(string itemId)
		{
			return ProductMarketItem(itemId).MarketPriceAndCurrency;
		}

		private static MarketItem PackMarketItem(string itemId)
		{
			return ((PurchaseWithMarket)DIAMOND_PACKS.First(p => p.ItemId == itemId).PurchaseType).MarketItem;
		}

		private static MarketItem ProductMarketItem(string itemId)
		{
			VirtualGood product = itemId == KEY_OF_WORLD_001.ItemId ? KEY_OF_WORLD_001 : NonConsumableItems.First(g => g.ItemId == itemId);
			return ((PurchaseWithMarket)product.PurchaseType).MarketItem;
		}
		#endregion
	}
}
