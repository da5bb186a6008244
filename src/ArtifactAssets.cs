using System.Collections.Generic;

namespace Alritix.AOM
{
	/// <summary>
	/// The artifacts, AR001 to AR032 in order. Each is built with its max level, its effect and
	/// all-damage bonus per level, and the two factors of its upgrade cost
	/// (Formulas.GoldToUpgradeArtifactForLevel).
	/// </summary>
	public static class ArtifactAssets
	{
		#region Artifacts
		/// <summary>Boss HP down.</summary>
		public static readonly ArtifactVG Artifact003 = new ArtifactVG("AR003", 10, 0.02, 0.2, 1.0, 1.5);
		/// <summary>Critical chance up.</summary>
		public static readonly ArtifactVG Artifact004 = new ArtifactVG("AR004", 5, 0.004, 0.3, 1.5, 1.7);
		/// <summary>Boss fight time up.</summary>
		public static readonly ArtifactVG Artifact005 = new ArtifactVG("AR005", 10, 0.05, 0.2, 1.0, 1.5);
		/// <summary>Shadow Clone cooldown down.</summary>
		public static readonly ArtifactVG Artifact006 = new ArtifactVG("AR006", 5, 0.05, 0.25, 1.5, 1.7);
		/// <summary>Critical Strike cooldown down.</summary>
		public static readonly ArtifactVG Artifact007 = new ArtifactVG("AR007", 5, 0.05, 0.25, 1.5, 1.7);
		/// <summary>War Cry cooldown down.</summary>
		public static readonly ArtifactVG Artifact008 = new ArtifactVG("AR008", 5, 0.05, 0.25, 1.5, 1.7);
		/// <summary>Hand of Midas cooldown down.</summary>
		public static readonly ArtifactVG Artifact009 = new ArtifactVG("AR009", 5, 0.05, 0.25, 1.5, 1.7);
		/// <summary>Berserker Rage cooldown down.</summary>
		public static readonly ArtifactVG Artifact010 = new ArtifactVG("AR010", 5, 0.05, 0.25, 1.5, 1.7);
		/// <summary>Heavenly Strike cooldown down.</summary>
		public static readonly ArtifactVG Artifact011 = new ArtifactVG("AR011", 5, 0.05, 0.25, 1.5, 1.7);
		/// <summary>Shadow Clone duration up.</summary>
		public static readonly ArtifactVG Artifact012 = new ArtifactVG("AR012", 10, 0.05, 0.15, 1.0, 1.5);
		/// <summary>Critical Strike duration up.</summary>
		public static readonly ArtifactVG Artifact013 = new ArtifactVG("AR013", 10, 0.05, 0.15, 1.0, 1.5);
		/// <summary>War Cry duration up.</summary>
		public static readonly ArtifactVG Artifact014 = new ArtifactVG("AR014", 10, 0.05, 0.15, 1.0, 1.5);
		/// <summary>Hand of Midas duration up.</summary>
		public static readonly ArtifactVG Artifact015 = new ArtifactVG("AR015", 10, 0.05, 0.15, 1.0, 1.5);
		/// <summary>Berserker Rage duration up.</summary>
		public static readonly ArtifactVG Artifact016 = new ArtifactVG("AR016", 10, 0.05, 0.15, 1.0, 1.5);
		/// <summary>Critical damage up.</summary>
		public static readonly ArtifactVG Artifact017 = new ArtifactVG("AR017", 10, 0.1, 0.2, 1.0, 1.5);
		/// <summary>Treasure chest chance up.</summary>
		public static readonly ArtifactVG Artifact018 = new ArtifactVG("AR018", 10, 0.05, 0.2, 1.0, 1.5);
		/// <summary>All gold up: every drop, offline gold included.</summary>
		public static readonly ArtifactVG Artifact020 = new ArtifactVG("AR020", 10, 0.1, 0.2, 1.0, 1.5);
		/// <summary>Prestige relics up.</summary>
		public static readonly ArtifactVG Artifact022 = new ArtifactVG("AR022", 10, 0.05, 0.3, 1.5, 1.7);
		/// <summary>Waves per stage down (each 0.01 is one wave).</summary>
		public static readonly ArtifactVG Artifact025 = new ArtifactVG("AR025", 5, 0.01, 0.3, 2.0, 1.7);
		/// <summary>Chance of a boss killing a hero down.</summary>
		public static readonly ArtifactVG Artifact028 = new ArtifactVG("AR028", 10, 0.05, 0.2, 1.0, 1.5);
		/// <summary>Tap damage up.</summary>
		public static readonly ArtifactVG Artifact029 = new ArtifactVG("AR029", 10, 0.1, 0.2, 1.0, 1.5);
		/// <summary>Gallery credit recharge time down.</summary>
		public static readonly ArtifactVG Artifact030 = new ArtifactVG("AR030", 5, 0.05, 0.5, 2.0, 1.7);
		/// <summary>Gallery touch credits up (each 0.01 is one credit).</summary>
		public static readonly ArtifactVG Artifact031 = new ArtifactVG("AR031", 5, 0.01, 0.5, 2.0, 1.7);
		/// <summary>Touch exp up.</summary>
		public static readonly ArtifactVG Artifact032 = new ArtifactVG("AR032", 5, 0.1, 0.5, 2.0, 1.7);

		/// <summary>
		/// Every artifact, AR001 upward; a save without purchase order lists levels in this order.
		/// </summary>
		public static readonly List<ArtifactVG> Artifacts = new List<ArtifactVG>
		{
			new ArtifactVG("AR001", 10, 0.05, 0.1, 1.0, 1.5),
			new ArtifactVG("AR002", 10, 0.05, 0.1, 1.0, 1.5),
			Artifact003, Artifact004, Artifact005, Artifact006, Artifact007, Artifact008, Artifact009,
			Artifact010, Artifact011, Artifact012, Artifact013, Artifact014, Artifact015, Artifact016,
			Artifact017, Artifact018,
			new ArtifactVG("AR019", 10, 0.05, 0.2, 1.0, 1.5),
			Artifact020,
			new ArtifactVG("AR021", 10, 0.05, 0.2, 1.0, 1.5),
			Artifact022,
			new ArtifactVG("AR023", 10, 0.05, 0.2, 1.0, 1.5),
			new ArtifactVG("AR024", 10, 0.05, 0.2, 1.0, 1.5),
			Artifact025,
			new ArtifactVG("AR026", 10, 0.05, 0.2, 1.0, 1.5),
			new ArtifactVG("AR027", 10, 0.05, 0.2, 1.0, 1.5),
			Artifact028, Artifact029, Artifact030, Artifact031, Artifact032,
		};
		#endregion
	}
}
