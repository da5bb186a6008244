// Stand-in for the Soomla store SDK: what a game gives the store at its start.
namespace Soomla.Store
{
	/// <summary>
	/// The game's currencies, goods and currency packs.
	/// </summary>
	public interface IStoreAssets
	{
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
	}
}
