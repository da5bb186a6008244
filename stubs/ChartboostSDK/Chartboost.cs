// Stand-in for the Chartboost SDK (rewarded videos). No ad network is here: caching a video
// always succeeds a frame later, and showing a cached video plays it to the end at once.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	/// <summary>
	/// A named place in the game where an ad shows.
	/// </summary>
	public class CBLocation
	{
		/// <summary>
		/// The main menu location.
		/// </summary>
		public static readonly CBLocation MainMenu = new CBLocation("Main Menu");

		private readonly string name;

		private CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	/// <summary>
	/// Why an ad could not be had.
	/// </summary>
	public enum CBImpressionError
	{
		NoAdFound
	}

	/// <summary>
	/// Caches and shows rewarded videos and tells the game what happened through its events.
	/// Caching runs on a hidden object that survives scene loads.
	/// </summary>
	public class Chartboost : MonoBehaviour
	{
		#region Events

		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;

		#endregion

		#region Fields

		private static Chartboost runner;

		private static HashSet<CBLocation> cached = new HashSet<CBLocation>();

		#endregion

		#region Public

		/// <summary>
		/// Whether a video is cached for the location.
		/// </summary>
		public static bool hasRewardedVideo(CBLocation location)
		{
			return cached.Contains(location);
		}

		/// <summary>
		/// Caches a video for the location; didCacheRewardedVideo follows a frame later.
		/// </summary>
		public static void cacheRewardedVideo(CBLocation location)
		{
			if (!runner)
			{
				GameObject go = new GameObject("Chartboost");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<Chartboost>();
			}
			runner.StartCoroutine(Cache(location));
		}

		/// <summary>
		/// Plays the cached video to the end: display, complete with a reward of 1, and close. With
		/// nothing cached the load fails.
		/// </summary>
		public static void showRewardedVideo(CBLocation location)
		{
			if (!cached.Remove(location))
			{
				if (didFailToLoadRewardedVideo != null) didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
				return;
			}

			Debug.Log("Chartboost: rewarded video plays at " + location);
			if (didDisplayRewardedVideo != null) didDisplayRewardedVideo(location);
			if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, 1);
			if (didCloseRewardedVideo != null) didCloseRewardedVideo(location);
		}

		#endregion

		#region Private

		private static IEnumerator Cache(CBLocation location)
		{
			yield return null;

			cached.Add(location);
			if (didCacheRewardedVideo != null) didCacheRewardedVideo(location);
		}

		#endregion
	}
}
