/*
 * Round-trips a SaveData snapshot through ToBytes and FromBytes. It also checks that FromBytes
 * gives null for a subclass, for another serialized type and for an empty array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class SaveDataTests
	{
		/// <summary>
		/// An empty serializable subclass, used to show that FromBytes refuses anything other than
		/// SaveData itself.
		/// </summary>
		[Serializable]
		class ForeignSaveData : SaveData
		{
		}

		[Fact]
		public void ASnapshotOfTheGameReadsBackWithHeroesRevivesArtifactsAndGallery()
		{
			Game.Start("s\titem.HE1.balance\t5\ns\titem.AR001.balance\t3\ns\tPP_PURCHASED_AF\tAR001,\ni\tPP_GALLERY_GIRL_TOUCH_CREDIT\t3\ns\tPLAYER_NAME\tAki\n");
			Game.Wait(1);
			// Killing a hero first gives the revive time list a value to carry.
			HeroCore.Instance.KillHero(42);
			SaveData d = new SaveData();
			d.UpdateHerosLevel();
			d.UpdateArtifactLevel();
			d.UpdateGirlStatus();
			d.UpdateGamePlayState();
			SaveData back = SaveData.FromBytes(SaveData.ToBytes(d));
			Assert.Equal((5, 3), (back.heroList[0], back.touchCredit));
			Assert.Equal(d.heroReviveTimeList[0], back.heroReviveTimeList[0]);
			// Level 3 matches the seeded AR001 balance.
			Assert.Equal(new[] { 1, 3 }, new[] { back.artifactOrderList[0], back.artifactList[0] });
			Assert.Equal(d.reachHighestStage, back.reachHighestStage);
		}

		[Fact]
		public void AStreamHoldingAnyOtherTypeOrRootOrNothingGivesNull()
		{
			BinaryFormatter formatter = new BinaryFormatter();
			// A list serialized with the same formatter gives a valid stream whose root is a
			// different type.
			MemoryStream list = new MemoryStream();
			formatter.Serialize(list, new List<int> { 1 });
			Assert.Null(SaveData.FromBytes(SaveData.ToBytes(new ForeignSaveData())));
			Assert.Null(SaveData.FromBytes(list.ToArray()));
			Assert.Null(SaveData.FromBytes(new byte[0]));
		}
	}
}
