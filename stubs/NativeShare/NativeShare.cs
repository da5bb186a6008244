// Stand-in for the NativeShare plug-in: there is no share sheet here, so it prints what would
// be shared.
using UnityEngine;

/// <summary>
/// Opens the system's share sheet.
/// </summary>
public static class NativeShare
{
	/// <summary>
	/// Shares a text under a subject, with an optional link and image file.
	/// </summary>
	public static void Share(string subject, string body, string url, string imagePath)
	{
		Debug.Log("NativeShare: [" + subject + "] " + body
			+ (string.IsNullOrEmpty(url) ? string.Empty : " " + url)
			+ (string.IsNullOrEmpty(imagePath) ? string.Empty : " (image " + imagePath + ")"));
	}
}
