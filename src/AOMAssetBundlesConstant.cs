/// <summary>
/// Names of the asset bundles that hold the game's art, as the loaders ask for them.
/// </summary>
public static class AOMAssetBundlesConstant
{
	/// <summary>
	/// Each monster girl has a bundle of her own, holding her boss prefab ("Boss_001"), her break
	/// artwork ("mo_001_base01" to "mo_001_base04") and her gallery thumbnails. Girl 1 gives
	/// "moetan_001-bundle".
	/// </summary>
	public static string MoetanBundleNameById(int id)
	{
		return "moetan_" + id.ToString("000") + "-bundle";
	}
}
