using System;
using System.IO;
using System.Linq;
using Alritix.AOM;
using Alritix.AOM.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alritix.AOM.Tests
{
	/// <summary>
	/// Starts the game as the host does, on a fresh prefs file: the loading scene, then frames until the battle is up.
	/// </summary>
	public static class Game
	{
		public const float Step = 0.05f;

		public static void Start(string prefs = null)
		{
			EngineHost.Reset();
			string file = Path.Combine(Path.GetTempPath(), "aom-tests", Guid.NewGuid().ToString("N") + ".prefs");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			if (prefs != null)
			{
				File.WriteAllText(file, prefs);
			}
			EngineHost.PrefsFile = file;
			Scenes.Register();
			EngineHost.LoadScene("LoadingScene");
			for (int f = 0; f < 1200 && GameManager.instance == null; f++)
			{
				EngineHost.Frame(Step);
			}
		}

		public static void Wait(float seconds)
		{
			EngineHost.Run(seconds, Step);
		}

		public static string Screen()
		{
			return string.Join("\n", EngineHost.ScreenTexts());
		}
	}
}
