using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Alritix.AOM;
using Alritix.AOM.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alritix.AOM.Tests
{
	/// <summary>
	/// Starts the game as the host does (Host.Start), on a fresh prefs file.
	/// </summary>
	public static class Game
	{
		/// <summary>
		/// A new game; prefs are `i|f|s TAB key TAB value` lines, as the host's prefs file holds them.
		/// </summary>
		public static void Start(string prefs = null)
		{
			string file = Path.Combine(Path.GetTempPath(), "aom-tests", Guid.NewGuid().ToString("N"), "game.prefs");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			if (prefs != null)
			{
				File.WriteAllText(file, prefs);
			}
			Restart(file);
		}

		/// <summary>
		/// Ends the running game as a process end would (prefs saved, statics gone) and starts it again on the file.
		/// </summary>
		public static void Restart(string file = null)
		{
			file = file ?? EngineHost.PrefsFile;
			if (EngineHost.PrefsFile != null)
			{
				EngineHost.Quit();
			}
			EngineHost.Reset();
			foreach (Type t in typeof(GameManager).Assembly.GetTypes().Concat(typeof(Soomla.Store.StoreEvents).Assembly.GetTypes()))
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!t.ContainsGenericParameters && !f.IsInitOnly && !f.IsLiteral && (f.FieldType == t || typeof(Delegate).IsAssignableFrom(f.FieldType)))
					{
						f.SetValue(null, null);
					}
				}
			}
			EngineHost.PrefsFile = file;
			// Gold is read back from the store's storage once a process, at start.
			typeof(AOMStoreInventory).GetField("gold", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, double.Parse(Soomla.KeyValueStorage.GetValue("aom.gold.balance") ?? "0", System.Globalization.CultureInfo.InvariantCulture));
			// The touch-credit maximum is static too; a new process starts it at 5, not at a maximum an artifact raised.
			typeof(GalleryCore).GetField("touchCredit_Max", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 5);
			Host.Start();
		}

		public static void Wait(float seconds)
		{
			EngineHost.Run(seconds, Host.Step);
		}

		public static string Screen()
		{
			return string.Join("\n", EngineHost.ScreenTexts());
		}

		/// <summary>
		/// What the game and its stand-ins print while play runs (shares, notifications, leaderboards).
		/// </summary>
		public static string Printed(Action play)
		{
			TextWriter console = Console.Out;
			StringWriter printed = new StringWriter();
			Console.SetOut(printed);
			try
			{
				play();
			}
			finally
			{
				Console.SetOut(console);
			}
			return printed.ToString();
		}
	}
}
