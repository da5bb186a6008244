/*
 * Holds a snapshot of player progress copied from game singletons and asset registries, and turns
 * it into bytes and back with BinaryFormatter. Callers fill it through the Update* methods, each
 * of which clears and refills only its own fields from live state, then pass it to ToBytes.
 * FromBytes reverses this and returns null for empty input or any error while reading. A nested
 * SerializationBinder accepts only primitives, strings, DateTime, SaveData, arrays of allowed
 * types, and System.Collections.Generic generics whose type arguments are allowed. The lists are
 * positional: an index matches the order of the source collection, not an id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;

namespace Alritix.AOM
{
    /// <summary>
    /// Required by BinaryFormatter. Every field is written, and field names are part of the stored
    /// form, so renaming a field changes how existing bytes map back.
    /// </summary>
    [Serializable]
    public class SaveData
    {
        public string playerName ;
        public double golds;
        public int diamonds;
        public int relics;
        public int stage;
        public int wave;
        public bool tutorialCompleted;
        public int avatarLevel;
        /// <summary>
        /// Copied from HeroCore.PP_HeroReviveTime in UpdateHerosLevel.
        /// </summary>
        public string pp_ReviveTime;
        /// <summary>
        /// These four touch fields change only in UpdateGirlStatus and only when
        /// GalleryCore.Instance exists; otherwise they keep their earlier values.
        /// </summary>
        public int touchCredit;
        public int touchCredit_Max;
        public double lastTouch;
        public int creditRechargeTime;
        /// <summary>
        /// The raw PlayerPrefs string, or empty when nothing is stored under FBManager's key.
        /// </summary>
        public string pp_FBInvitedList;

        /// <summary>
        /// This block mirrors GamePlayStatManager.Stat, one StatType per field. All are left
        /// untouched if that manager is absent.
        /// </summary>
        public double inviteFriends;
        public double reachHighestStage;
        public double collectRelic;
        public double tap;
        public double collectGold;
        public double killMonster;
        public double ownArtifact;
        public double reachHeroDPS;
        public double killBoss;
        public double prestige;
        public double lostGoldFromPrestige;
        public double levelUpHeroTimes;
        public double openChest;
        public double getFairyPresent;
        public double useJumpAttack;
        public double getCriticalHit;
        public double firstPlayTime;
        public double playingDuration;
        public double currentTotalHeroLevel;
        public double currentTapChance;
        public double currentDPSMultiplier;
        public double currentCriticalHitMultiplier;
        public double currentTotalGoldMultiplier;
        public double lastPrestigeTime;

        /// <summary>
        /// Set from PlayerPrefs integers, where any value above zero counts as true.
        /// </summary>
        public bool appRated;
        public bool facebookLiked;
        public bool twitterFollowed;
        
        public bool noAdmob;

        /// <summary>
        /// Each flag is true when the matching AOMAssets key item has a balance above zero.
        /// </summary>
        public bool key001Purchased;
        public bool key002Purchased;
        public bool key003Purchased;
        public bool key004Purchased;

        /// <summary>
        /// One balance per entry of AOMAssets.AvatarActiveSkillVGs, in that order.
        /// </summary>
        public List<int> avatarSkillList = new List<int>();

        /// <summary>
        /// heroList and heroPassiveList follow HeroAssets.Heroes order. aliveHeroList follows
        /// HeroCore.HeroAlive order.
        /// </summary>
        public List<int> heroList = new List<int>();
        public List<bool> aliveHeroList = new List<bool>();
        /// <summary>
        /// Declared as an interface; UpdateHerosLevel fills it with a copy of HeroCore's revive
        /// times.
        /// </summary>
        public IDictionary<int, DateTime> heroReviveTimeList = new Dictionary<int, DateTime>();
        /// <summary>
        /// For each hero, the count of its passive skills with a balance above zero. Three skills
        /// with balances 1, 0 and 2 give 2.
        /// </summary>
        public List<int> heroPassiveList = new List<int>();

        /// <summary>
        /// artifactOrderList holds the numeric part of each purchased artifact id, and artifactList
        /// holds the balances found for those ids.
        /// </summary>
        public List<int> artifactOrderList = new List<int>();
        public List<int> artifactList = new List<int>();

        /// <summary>
        /// The three girl lists share GalleryCore.Girls order, so index i describes the same girl
        /// in each.
        /// </summary>
        public List<int> girlStatusList = new List<int>();
        public List<int> girlExpList = new List<int>();
        public List<int> girlReachedBreakLevelList = new List<int>();

        public List<int> achievementList = new List<int>();

        public void UpdateAvatarSkillLevel()
        {
            avatarSkillList.Clear();

            foreach (AvatarActiveSkillVG vg in AOMAssets.AvatarActiveSkillVGs)
            {
                avatarSkillList.Add(vg.GetBalance());
            }
        }

        public void UpdateHerosLevel()
        {
            heroList.Clear();
            heroPassiveList.Clear();

            // Each hero's ItemId is used directly as a key into HeroSkillsByHeroId with no
            // presence check.
            foreach (CharacterLevelVG vg in HeroAssets.Heroes)
            {
                heroList.Add(vg.GetBalance());

                int count = 0;
                for (int i = 0; i < HeroAssets.HeroSkillsByHeroId[vg.ItemId].Count; i++)
                {
                    HeroPassiveSkillVG hsvg = HeroAssets.HeroSkillsByHeroId[vg.ItemId][i];
                    if (hsvg.GetBalance() > 0)
                    {
                        count++;
                    }
                }
                heroPassiveList.Add(count);
            }

            aliveHeroList.Clear();
            // The snapshot takes a copy of HeroCore's revive times, so clearing it leaves HeroCore's
            // own dictionary as it is.
            heroReviveTimeList.Clear();
            foreach (var alive in HeroCore.Instance.HeroAlive)
            {
                aliveHeroList.Add(alive);
            }
            // The field now points to a new dictionary. Any reference taken earlier from this
            // field still holds the old, now emptied dictionary.
            heroReviveTimeList = new Dictionary<int, DateTime>(HeroCore.Instance.HeroReviveTime);
            pp_ReviveTime = HeroCore.Instance.PP_HeroReviveTime;
        }

        public void UpdateArtifactLevel()
        {
            artifactOrderList.Clear();
            artifactList.Clear();

            foreach (string af in ArtifactCore.Instance.PurchasedAFIds())
            {
                // Drops the first two characters and parses the rest, so a hypothetical "xy07"
                // gives 7. An id shorter than two characters, or with a non-numeric remainder,
                // throws.
                artifactOrderList.Add(int.Parse(af.Remove(0, 2)));
                
                // Linear search of the owned artifacts. An id with no match adds nothing to
                // artifactList, so the two lists line up only when every purchased id is found.
                foreach (ArtifactVG vg in ArtifactCore.Instance.FindOwnedArtifact())
                {
                    if (vg.ItemId == af)
                    {
                        artifactList.Add(vg.GetBalance());
                        break;
                    }
                }
            }
        }

        public void UpdateGirlStatus()
        {
            // The lists are cleared even when GalleryCore is absent. In that case they are saved
            // empty while the touch fields keep their old values.
            girlStatusList.Clear();
            girlExpList.Clear();
            girlReachedBreakLevelList.Clear();

            if (GalleryCore.Instance != null)
            {
                touchCredit = GalleryCore.Instance.TouchCredit;
                touchCredit_Max = GalleryCore.Instance.MaxTouchCredit;
                lastTouch = GalleryCore.Instance.LastTouch;
                creditRechargeTime = GalleryCore.Instance.CreditRechargeTime;

                foreach (var girl in GalleryCore.Girls)
                {
                    // The Status enum is stored as its integer value.
                    girlStatusList.Add((int) girl.Status);
                    girlExpList.Add(girl.Exp);
                    girlReachedBreakLevelList.Add(girl.ReachedBreakLevel);
                }
            }
        }

        public void UpdateAchievementBalance()
        {
            achievementList.Clear();

            foreach (AchievementVG vg in AchievementAssets.Achievements)
            {
                achievementList.Add(vg.GetBalance());
            }
        }

        /// <summary>
        /// Each source is checked on its own. A missing singleton leaves only its own fields
        /// unchanged, and the PlayerPrefs flags are always refreshed.
        /// </summary>
        public void UpdateGamePlayState()
        {
            if (GamePlayStatManager.Instance != null)
            {
                inviteFriends = GamePlayStatManager.Instance.Stat[StatType.InviteFriends];
                reachHighestStage = GamePlayStatManager.Instance.Stat[StatType.ReachHighestStage];
                collectRelic = GamePlayStatManager.Instance.Stat[StatType.CollectRelic];
                tap = GamePlayStatManager.Instance.Stat[StatType.Tap];
                collectGold = GamePlayStatManager.Instance.Stat[StatType.CollectGold];
                killMonster = GamePlayStatManager.Instance.Stat[StatType.KillMonster];
                ownArtifact = GamePlayStatManager.Instance.Stat[StatType.OwnArtifact];
                reachHeroDPS = GamePlayStatManager.Instance.Stat[StatType.ReachHeroDPS];
                killBoss = GamePlayStatManager.Instance.Stat[StatType.KillBoss];
                prestige = GamePlayStatManager.Instance.Stat[StatType.Prestige];
                lostGoldFromPrestige = GamePlayStatManager.Instance.Stat[StatType.LostGoldFromPrestoge];
                levelUpHeroTimes = GamePlayStatManager.Instance.Stat[StatType.LevelUpHeroTimes];
                openChest = GamePlayStatManager.Instance.Stat[StatType.OpenChest];
                getFairyPresent = GamePlayStatManager.Instance.Stat[StatType.GetFairyPresent];
                useJumpAttack = GamePlayStatManager.Instance.Stat[StatType.UseJumpAttack];
                getCriticalHit = GamePlayStatManager.Instance.Stat[StatType.GetCriticalHit];
                firstPlayTime = GamePlayStatManager.Instance.Stat[StatType.FirstPlayTime];
                playingDuration = GamePlayStatManager.Instance.Stat[StatType.PlayingDuration];
                currentTotalHeroLevel = GamePlayStatManager.Instance.Stat[StatType.CurrentTotalHeroLevel];
                currentTapChance = GamePlayStatManager.Instance.Stat[StatType.CurrentTapChance];
                currentDPSMultiplier = GamePlayStatManager.Instance.Stat[StatType.CurrentDPSMultiplier];
                currentCriticalHitMultiplier = GamePlayStatManager.Instance.Stat[StatType.CurrentCriticalHitMultiplier];
                currentTotalGoldMultiplier = GamePlayStatManager.Instance.Stat[StatType.CurrentTotalGoldMultiplier];
                lastPrestigeTime = GamePlayStatManager.Instance.Stat[StatType.LastPrestigeTime];
            }

            if (FBManager.Instance != null)
            {
                pp_FBInvitedList = PlayerPrefs.GetString(FBManager.Instance.PP_FB_INVITED_LIST, string.Empty);
            }

            if (AdMobManager.instance != null)
            {
                noAdmob = AdMobManager.instance.ShouldNoADs;
            }

            appRated = PlayerPrefs.GetInt("APP_RATED", 0) > 0;
            facebookLiked = PlayerPrefs.GetInt("FACEBOOK_LIKED", 0) > 0;
            twitterFollowed = PlayerPrefs.GetInt("TWITTER_FOLLOWED", 0) > 0;
        }

        public void UpdatePurchasedItemList()
        {
            key001Purchased = AOMAssets.AnotherWorldKeyGIVG.GetBalance() > 0;
            key002Purchased = AOMAssets.SchoolKeyGIVG.GetBalance() > 0;
            key003Purchased = AOMAssets.ForestKeyGIVG.GetBalance() > 0;
            key004Purchased = AOMAssets.SummerKeyGIVG.GetBalance() > 0;
        }

        /// <summary>
        /// Unlike the other Update methods, this one ignores live state: it always marks the
        /// tutorial done and also writes a PlayerPrefs flag.
        /// </summary>
        public void UpdateTutorialProgress()
        {
            tutorialCompleted = true;
            PlayerPrefs.SetInt("UserTutorialCompleted", 1);
        }

        public static byte[] ToBytes(SaveData data)
        {
            // Serializes the whole object graph, lists and dictionary included. ToArray returns
            // the bytes written to the stream.
            var binaryFormatter = new BinaryFormatter();
            using (var memoryStream = new MemoryStream())
            {
                binaryFormatter.Serialize(memoryStream, data);
                return memoryStream.ToArray();
            }
        }

        public static SaveData FromBytes(byte[] data)
        {
            // Null and empty input both return null with a warning and never reach the formatter.
            if (data == null || data.Length == 0)
            {
                Debug.LogWarning("Serialization of zero sized data array!");
                return null;
            }
            using (var memoryStream = new MemoryStream())
            {
                try
                {
                    var binaryFormatter = new BinaryFormatter();
                    // Set before Deserialize so every type named in the stream must pass
                    // BindToType.
                    binaryFormatter.Binder = new SaveDataBinder();
                    memoryStream.Write(data, 0, data.Length);
                    // Write leaves the position at the end. Without the rewind, Deserialize would
                    // start at the end of the stream and fail.
                    memoryStream.Seek(0, SeekOrigin.Begin);

                    return (SaveData)binaryFormatter.Deserialize(memoryStream);

                }
                catch (Exception ex)
                {
                    // Any failure, including a type rejected by the binder or a failed cast, is
                    // logged and ends in the null below. Callers therefore get null both for empty
                    // input and for unreadable input.
                    Debug.LogError("Error when reading stream: " + ex.Message);
                }
            }
            return null;
        }

        private sealed class SaveDataBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The name is resolved with its assembly. A name that does not resolve gives null
                // and is rejected the same way as a disallowed type.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Unexpected type in save data: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Checks a type recursively. int[] passes through its element type. Dictionary&lt;int,
            /// DateTime&gt; passes because it is a System.Collections.Generic generic whose
            /// arguments are a primitive and DateTime. List&lt;object&gt; fails, because object is
            /// neither primitive nor generic.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                if (type.IsPrimitive || type == typeof(string) || type == typeof(DateTime) || type == typeof(SaveData))
                {
                    return true;
                }
                // This namespace test admits any generic type declared there, such as
                // KeyValuePair<int, DateTime>, but only if every type argument also passes.
                if (!type.IsGenericType || type.Namespace != "System.Collections.Generic")
                {
                    return false;
                }
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
