// Stand-in for the Branch deep-link SDK. No link service is here: a short link is made on the
// spot from the object's identifier, the link properties and the metadata, and the link the app
// was opened with is a command-line argument that starts with the link domain.
using System;
using System.Collections.Generic;

/// <summary>
/// The content a link points to.
/// </summary>
public class BranchUniversalObject
{
	public string canonicalIdentifier;
	public string title;
	public string contentDescription;
	public Dictionary<string, string> metadata = new Dictionary<string, string>();
}

/// <summary>
/// How a link is used.
/// </summary>
public class BranchLinkProperties
{
	public string feature;
	public string channel;
}

public delegate void BranchCallbackWithUrl(string url, string error);

public delegate void BranchCallbackWithParams(Dictionary<string, object> parameters, string error);

/// <summary>
/// Makes share links and gives the parameters of the link that opened the app.
/// </summary>
public static class Branch
{
	private const string LINK_DOMAIN = "https://aom.link.example/";

	/// <summary>
	/// Makes the link: the identifier as path, then feature, channel and metadata as query.
	/// </summary>
	public static void getShortURL(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, BranchCallbackWithUrl callback)
	{
		List<string> query = new List<string>();
		query.Add("~feature=" + Uri.EscapeDataString(linkProperties.feature ?? string.Empty));
		query.Add("~channel=" + Uri.EscapeDataString(linkProperties.channel ?? string.Empty));
		foreach (KeyValuePair<string, string> pair in universalObject.metadata)
		{
			query.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value ?? string.Empty));
		}
		callback(LINK_DOMAIN + universalObject.canonicalIdentifier + "?" + string.Join("&", query), null);
	}

	/// <summary>
	/// Calls back with the parameters of the link the app was opened with ("+clicked_branch_link"
	/// true, "~referring_link" and the query's pairs), or with only "+clicked_branch_link" false.
	/// </summary>
	public static void initSession(BranchCallbackWithParams callback)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["+clicked_branch_link"] = false;

		foreach (string arg in Environment.GetCommandLineArgs())
		{
			if (arg.StartsWith(LINK_DOMAIN))
			{
				parameters["+clicked_branch_link"] = true;
				parameters["~referring_link"] = arg;
				int start = arg.IndexOf('?');
				if (start >= 0)
				{
					foreach (string pair in arg.Substring(start + 1).Split('&'))
					{
						string[] kv = pair.Split('=');
						parameters[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
					}
				}
				break;
			}
		}
		callback(parameters, null);
	}
}
