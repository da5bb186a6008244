// Stand-in for the Soomla store SDK: the store's start and its billing answer.
namespace Soomla.Store
{
	/// <summary>
	/// Starts the store with the game's assets.
	/// </summary>
	public static class SoomlaStore
	{
		/// <summary>
		/// What the billing service answers to a market purchase: false (unpaid) unless a test sets
		/// it. No game or host code sets it.
		/// </summary>
		public static bool BillingAnswersPaid = false;

		/// <summary>
		/// Fills StoreInfo from the assets and raises OnSoomlaStoreInitialized.
		/// </summary>
		public static void Initialize(IStoreAssets storeAssets)
		{
			StoreInfo.SetStoreAssets(storeAssets);
			StoreEvents.SoomlaStoreInitialized();
		}
	}
}
