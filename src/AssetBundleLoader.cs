using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Alritix.AOM
{
	/// <summary>
	/// Loads named assets from named asset bundles. A prefab is instantiated and handed over in
	/// LoadedAssetObj until RemoveLoadedAsset unloads its bundle; sprites go straight to the
	/// renderer or image that shows them.
	/// </summary>
	public class AssetBundleLoader
	{
	#region Fields

		private static AssetBundleLoader instance;

		/// <summary>
		/// The object made from the last prefab that LoadAsset loaded; null when it was not found.
		/// </summary>
		public static GameObject LoadedAssetObj;

		private Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
		private string loadedAssetBundleName;

	#endregion Fields

		#region Singleton

		public static AssetBundleLoader Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new AssetBundleLoader();
				}

				return instance;
			}
		}

		#endregion

		#region Loading

		/// <summary>
		/// Instantiates the prefab assetName of bundleName into LoadedAssetObj and then calls back,
		/// also when the prefab is missing (LoadedAssetObj is then null).
		/// </summary>
		public void LoadAsset(string bundleName, string assetName, Action callback)
		{
			AssetBundle bundle = GetBundle(bundleName);
			UnityEngine.Object asset = bundle != null ? bundle.LoadAsset(assetName) : null;

			LoadedAssetObj = asset != null ? (GameObject)UnityEngine.Object.Instantiate(asset) : null;
			loadedAssetBundleName = bundleName;

			callback();
		}

		/// <summary>
		/// Puts the sprite assetName of bundleName on the renderer and then calls back.
		/// </summary>
		public void LoadSpriteAsset(string bundleName, string assetName, SpriteRenderer spriteRenderer, Action callback)
		{
			AssetBundle bundle = GetBundle(bundleName);
			if (bundle != null)
			{
				spriteRenderer.sprite = bundle.LoadAsset<Sprite>(assetName);
			}

			callback();
		}

		/// <summary>
		/// Puts the sprite assetName of bundleName on the image.
		/// </summary>
		public void LoadImageAsset(string bundleName, string assetName, Image image)
		{
			AssetBundle bundle = GetBundle(bundleName);
			if (bundle != null)
			{
				image.sprite = bundle.LoadAsset<Sprite>(assetName);
			}
		}

		/// <summary>
		/// Unloads the bundle of the last loaded prefab; objects already made from it stay.
		/// </summary>
		public void RemoveLoadedAsset()
		{
			AssetBundle bundle;
			if (loadedAssetBundleName != null && bundles.TryGetValue(loadedAssetBundleName, out bundle))
			{
				bundle.Unload(false);
				bundles.Remove(loadedAssetBundleName);
			}

			loadedAssetBundleName = null;
			LoadedAssetObj = null;
		}

		// An open bundle is kept until RemoveLoadedAsset, since a bundle can only be open once.
		private AssetBundle GetBundle(string bundleName)
		{
			AssetBundle bundle;
			if (!bundles.TryGetValue(bundleName, out bundle))
			{
				bundle = AssetBundle.LoadFromFile(bundleName);
				if (bundle != null)
				{
					bundles[bundleName] = bundle;
				}
			}

			return bundle;
		}

		#endregion
	}
}
