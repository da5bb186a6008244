/*
 * Tracks cooldowns and effect durations for the six avatar skills, as a lazily created singleton.
 * Each skill's last-use timestamp is saved to PlayerPrefs as a string and read back in the
 * constructor. Five of the skills also keep an in-memory start time that measures how long their
 * effect has left. Activate methods check the skill's store balance and remaining cooldown, then
 * stamp the current time. RemainCD subtracts elapsed time from the cooldown and clears the stamp
 * once it runs out, while RemainDuration measures against the effect duration. RefreshSkill, also
 * wired to the skill-refresh event, clears the cooldowns of skills whose effect is not running, or
 * of all skills on prestige.
 */
using System;
using Soomla.Store;
using UnityEngine;
using Alritix.AOM;

namespace Alritix.AOM{
	public class AvatarSkillCore
	{
		/// <summary>
		/// PlayerPrefs keys for the six saved last-use timestamps, one per skill; each is stored as
		/// the double's string form and parsed back with double.Parse.
		/// </summary>
		private const string PP_AS_HS_LAST_USE = "PP_AS_HS_LAST_USE";
		private const string PP_AS_SC_LAST_USE = "PP_AS_SC_LAST_USE";
		private const string PP_AS_CS_LAST_USE = "PP_AS_CS_LAST_USE";
		private const string PP_AS_WC_LAST_USE = "PP_AS_WC_LAST_USE";
		private const string PP_AS_BR_LAST_USE = "PP_AS_BR_LAST_USE";
		private const string PP_AS_HM_LAST_USE = "PP_AS_HM_LAST_USE";

		private static AvatarSkillCore instance;
		/// <summary>
		/// Runs once, on the first use of Instance. It subscribes to the skill-refresh event and
		/// loads each last-use time, defaulting to 0 when the key is absent, which every RemainCD
		/// method reads as no cooldown running.
		/// </summary>
		private AvatarSkillCore(){
			EventManager.OnRefreshSkillItemActive 	+= new RefreshSkillItemActivedHandler(OnRefreshSkillItemActive); 

			heavenlyStrikeLastUsed = double.Parse(PlayerPrefs.GetString(PP_AS_HS_LAST_USE, "0"));
			shadowCloneLastUsed = double.Parse(PlayerPrefs.GetString(PP_AS_SC_LAST_USE, "0"));
			criticalStrikeLastUsed = double.Parse(PlayerPrefs.GetString(PP_AS_CS_LAST_USE, "0"));
			warCryLastUsed = double.Parse(PlayerPrefs.GetString(PP_AS_WC_LAST_USE, "0"));
			berserkerRageLastUsed = double.Parse(PlayerPrefs.GetString(PP_AS_BR_LAST_USE, "0"));
			handOfMidasLastUsed = double.Parse(PlayerPrefs.GetString(PP_AS_HM_LAST_USE, "0"));
		}

		/// <summary>
		/// Created on first access; because the constructor subscribes to the event, later accesses
		/// reuse that single instance and its one subscription.
		/// </summary>
		public static AvatarSkillCore Instance
		{
			get
			{
				if (instance == null){
					instance = new AvatarSkillCore();
				}
				return instance;
			}
		}

		/// <summary>
		/// Handler for the skill-refresh item event; runs a normal refresh, so skills whose effect
		/// is still running keep their cooldown.
		/// </summary>
		private void OnRefreshSkillItemActive(){
			RefreshSkill(false);
		}

		/// <summary>
		/// Setting a last-use time to 0 ends that cooldown at once, because RemainCD then returns
		/// 0. Without prestige, only skills whose remaining duration is 0 or less are cleared. On
		/// prestige every skill is cleared, and the public setters also zero the in-memory start
		/// times, so running effects stop counting as well.
		/// </summary>
		public void RefreshSkill(bool isPrestige){
			if(HeavenlyStrikeDuration() <= 0 || isPrestige){
				HeavenlyStrikeLastUse = 0;
			}
			if(ShadowCloneRemainDuration() <= 0 || isPrestige){
				ShadowCloneLastUse = 0;
			}
			if(CriticalStrikeRemainDuration() <= 0 || isPrestige){
				CriticalStrikeLastUse = 0;
				
			}
			if(WarCryRemainDuration() <= 0 || isPrestige){
				WarCryLastUse = 0;
			}
			if(BerserkerRageRemainDuration() <= 0 || isPrestige){
				BerserkerRageLastUse = 0;
			}
			if(HandOfMidasRemainDuration() <= 0 || isPrestige){
				HandOfMidasLastUse = 0;
			}
		}

		#region Ohter logic
			
			/// <summary>
			/// Cooldowns shrink by one artifact's effect value and durations grow by another's. A
			/// base cooldown of 600 with an effect of 0.25 gives 600 × 0.75 = 450, and a base
			/// duration of 30 with 0.5 gives 45. Heavenly Strike's duration is the base value with
			/// no artifact factor.
			/// </summary>
			public float HeavenlyStrikeDuration(){
				return AOMAssets.HeavenlyStrikeASVG.Duration;
			}
			public float HeavenlyStrikeCooldown(){
				return AOMAssets.HeavenlyStrikeASVG.Cooldown * ((float)(1 - ArtifactAssets.Artifact011.EffectValue));
			}

			public float ShadowCloneDuration(){
				return AOMAssets.ShadowCloneASVG.Duration * ((float)(1 + ArtifactAssets.Artifact012.EffectValue));
			}
			public float ShadowCloneCooldown(){
				return AOMAssets.ShadowCloneASVG.Cooldown * ((float)(1 - ArtifactAssets.Artifact006.EffectValue));
			}

			public float CriticalStrikeDuration(){
				return AOMAssets.CriticalStrikeASVG.Duration * ((float)(1 + ArtifactAssets.Artifact013.EffectValue));
			}
			public float CriticalStrikeCooldown(){
				return AOMAssets.CriticalStrikeASVG.Cooldown * ((float)(1 - ArtifactAssets.Artifact007.EffectValue));
			}

			public float WarCryDuration(){
				return AOMAssets.WarCryASVG.Duration * ((float)(1 + ArtifactAssets.Artifact014.EffectValue));
			}
			public float WarCryCooldown(){
				return AOMAssets.WarCryASVG.Cooldown * ((float)(1 - ArtifactAssets.Artifact008.EffectValue));
			}

			public float BerserkerRageDuration(){
				return AOMAssets.BerserkerRageASVG.Duration * ((float)(1 + ArtifactAssets.Artifact016.EffectValue));
			}
			public float BerserkerRageCooldown(){
				return AOMAssets.BerserkerRageASVG.Cooldown * ((float)(1 - ArtifactAssets.Artifact010.EffectValue));
			}

			public float HandOfMidasDuration(){
				return AOMAssets.HandOfMidasASVG.Duration * ((float)(1 + ArtifactAssets.Artifact015.EffectValue));	
			}
			public float HandOfMidasCooldown(){
				return AOMAssets.HandOfMidasASVG.Cooldown * ((float)(1 - ArtifactAssets.Artifact009.EffectValue));
			}

		#endregion

	

		#region Property

		/// <summary>
		/// Start time of each running effect, set together with the last-use time by the public
		/// setters below. These are not written to PlayerPrefs, so they begin at 0 in a new
		/// instance, unlike the last-use times.
		/// </summary>
		private double shadowCloneUsing;
		private double criticalStrikeUsing;
		private double warCryUsing;
		private double berserkerRageUsing;
		private double handOfMidasUsing;

		/// <summary>
		/// Heavenly Strike has only a cooldown stamp and no start-time field; its setter is private
		/// and saves every write.
		/// </summary>
		private double heavenlyStrikeLastUsed;
		private double HeavenlyStrikeLastUse
		{
			get	{ return heavenlyStrikeLastUsed; }
			set	{ 
				heavenlyStrikeLastUsed = value; 
				PlayerPrefs.SetString(PP_AS_HS_LAST_USE, value.ToString());
			}
		}

		private double shadowCloneLastUsed;
		/// <summary>
		/// Writing here also sets the effect start time, so a cooldown reset to 0 also zeroes the
		/// start time that ShadowCloneRemainDuration checks.
		/// </summary>
		public double ShadowCloneLastUse
		{
			get	{ return shadowCloneLastUsed; }
			set	{ 
				shadowCloneUsing 	= value;
				shadowCloneLastUsed = value; 
				PlayerPrefs.SetString(PP_AS_SC_LAST_USE, value.ToString());
			}
		}

		private double criticalStrikeLastUsed;
		public double CriticalStrikeLastUse
		{
			get	{ return criticalStrikeLastUsed; }
			set	{ 
				criticalStrikeUsing = value;
				criticalStrikeLastUsed = value; 
				PlayerPrefs.SetString(PP_AS_CS_LAST_USE, value.ToString());
			}
		}

		private double warCryLastUsed;
		public double WarCryLastUse
		{
			get	{ return warCryLastUsed; }
			set	{ 
				warCryUsing = value;
				warCryLastUsed = value; 
				PlayerPrefs.SetString(PP_AS_WC_LAST_USE, value.ToString());
			}
		}

		private double berserkerRageLastUsed;
		public double BerserkerRageLastUse
		{
			get	{ return berserkerRageLastUsed; }
			set	{ 
				berserkerRageUsing = value;
				berserkerRageLastUsed = value; 
				PlayerPrefs.SetString(PP_AS_BR_LAST_USE, value.ToString());
			}
		}

		private double handOfMidasLastUsed;
		public double HandOfMidasLastUse
		{
			get	{ return handOfMidasLastUsed; }
			set	{ 
				handOfMidasUsing 	= value;
				handOfMidasLastUsed = value; 
				PlayerPrefs.SetString(PP_AS_HM_LAST_USE, value.ToString());
			}
		}

		#endregion

		#region Heavenly Strike

		/// <summary>
		/// Succeeds only when the skill's virtual-good balance is above 0 and no cooldown remains;
		/// the balance is read here, not taken. On success the current timestamp starts the
		/// cooldown and GamePlayStatManager.JumpAttack is called.
		/// </summary>
		public bool ActivateHeavenlyStrike(){
			bool canActivate = false;
			if(AOMAssets.HeavenlyStrikeASVG.GetBalance() > 0 && HeavenlyStrikeRemainCD() <= 0){
				HeavenlyStrikeLastUse = UnitConverter.ConvertToTimestamp(System.DateTime.Now);
				canActivate = true;
				GamePlayStatManager.Instance.JumpAttack();
			}
			return canActivate;
		}

		/// <summary>
		/// Returns 0 when the skill was never used or its stamp was cleared; otherwise it returns
		/// the cooldown minus the elapsed time. Example: a cooldown of 450 used 100 ago gives 350.
		/// Once the result reaches 0 or below, the stamp is cleared and the next call returns
		/// exactly 0, so callers test for &lt;= 0.
		/// </summary>
		public float HeavenlyStrikeRemainCD(){
			float remainTime = 0.0f;
			if(HeavenlyStrikeLastUse > 0){
				float timeDiff = (float)(UnitConverter.ConvertToTimestamp(System.DateTime.Now) - HeavenlyStrikeLastUse);
				remainTime = HeavenlyStrikeCooldown() - timeDiff;
				if(remainTime <= 0){
					HeavenlyStrikeLastUse = 0;
				}
			}
			return remainTime;
		}

		#endregion

		#region Shadow Clone

		/// <summary>
		/// With isTriggerByFairy true, the else branch starts only the effect timer. The last-use
		/// time, and so the cooldown and the saved value, stay unchanged, and the flag marks the
		/// clone as fairy-started so its duration is halved.
		/// </summary>
		public bool ActivateShadowClone(bool isTriggerByFairy){
			bool canActivate = false;
			if(AOMAssets.ShadowCloneASVG.GetBalance() > 0 && ShadowCloneRemainCD() <= 0 &&
				!isTriggerByFairy){
				ShadowCloneLastUse = UnitConverter.ConvertToTimestamp(System.DateTime.Now);
				canActivate = true;
				IsShadowCloneTriggerByFairy = false;
			}
			else{
				shadowCloneUsing = UnitConverter.ConvertToTimestamp(System.DateTime.Now);
				canActivate = true;
				IsShadowCloneTriggerByFairy = true;
			}
			return canActivate;
		}

		private bool isShadowCloneTriggerByFairy;
		public bool IsShadowCloneTriggerByFairy
		{
			get	{ return isShadowCloneTriggerByFairy; }
			set	{ isShadowCloneTriggerByFairy = value; }
		}

		/// <summary>
		/// Measures the cooldown from the last-use time, not from the effect start time, which a
		/// fairy trigger can move on its own.
		/// </summary>
		public float ShadowCloneRemainCD(){
			float remainTime = 0.0f;
			if(ShadowCloneLastUse > 0){
				float timeDiff = (float)(UnitConverter.ConvertToTimestamp(System.DateTime.Now) - ShadowCloneLastUse);
				remainTime = ShadowCloneCooldown() - timeDiff;
				if(remainTime <= 0){
					// Clearing the cooldown keeps the start time of a fairy clone that is still running.
					double cloneStart = shadowCloneUsing;
					ShadowCloneLastUse = 0;
					shadowCloneUsing = cloneStart;
				}
			}
			return remainTime;
		}

		/// <summary>
		/// Reads the effect start time rather than the last-use time, so fairy-started clones count
		/// here. A fairy clone gets half the duration: with a duration of 30 started 10 ago, it has
		/// 15 - 10 = 5 left. When time runs out, the start time and the fairy flag are reset, so
		/// the next clone starts unflagged.
		/// </summary>
		public float ShadowCloneRemainDuration(){
			float remainTime = 0.0f;
			if(shadowCloneUsing > 0){
				float timeDiff 	= (float)(UnitConverter.ConvertToTimestamp(System.DateTime.Now) - shadowCloneUsing);
				remainTime 		= (IsShadowCloneTriggerByFairy ? ShadowCloneDuration()/2 : ShadowCloneDuration()) - timeDiff;
				if(remainTime <= 0){
					shadowCloneUsing = 0;
					IsShadowCloneTriggerByFairy = false;
				}
			}
			return remainTime;
		}

		#endregion

		#region Critical strike

		/// <summary>
		/// As with the other skills, a successful activation stamps the cooldown start and the
		/// effect start with the same time through the public setter.
		/// </summary>
		public bool ActivateCriticalStrike(){
			bool canActivate = false;
			if(AOMAssets.CriticalStrikeASVG.GetBalance() > 0 && CriticalStrikeRemainCD() <= 0){
				CriticalStrikeLastUse = UnitConverter.ConvertToTimestamp(System.DateTime.Now);
				canActivate = true;
			}
			return canActivate;
		}

		public float CriticalStrikeRemainCD(){
			float remainTime = 0.0f;
			if(CriticalStrikeLastUse > 0){
				float timeDiff = (float)(UnitConverter.ConvertToTimestamp(System.DateTime.Now) - CriticalStrikeLastUse);
				remainTime = CriticalStrikeCooldown() - timeDiff;
				if(remainTime <= 0){
					CriticalStrikeLastUse = 0;
				}
			}
			return remainTime;
		}

		/// <summary>
		/// Gated on the last-use time but measured from the in-memory start time, so it returns 0
		/// whenever the last-use time is 0, as after a reset or after RemainCD clears it. War Cry,
		/// Berserker Rage and Hand of Midas below follow the same pattern.
		/// </summary>
		public float CriticalStrikeRemainDuration(){
			float remainTime = 0.0f;
			if(CriticalStrikeLastUse > 0){
				float timeDiff = (float)(UnitConverter.ConvertToTimestamp(System.DateTime.Now) - criticalStrikeUsing);
				remainTime = CriticalStrikeDuration() - timeDiff;
			}
			return remainTime;
		}

		#endregion

		#region War Cry

		public bool ActivateWarCry(){
			bool canActivate = false;
			if(AOMAssets.WarCryASVG.GetBalance() > 0 && WarCryRemainCD() <= 0){
				WarCryLastUse = UnitConverter.ConvertToTimestamp(System.DateTime.Now);
				canActivate = true;
			}
			return canActivate;
		}

		public float WarCryRemainCD(){
			float remainTime = 0.0f;
			if(WarCryLastUse > 0){
				float timeDiff = (float)(UnitConverter.ConvertToTimestamp(System.DateTime.Now) - WarCryLastUse);
				remainTime = WarCryCooldown() - timeDiff;
				if(remainTime <= 0){
					WarCryLastUse = 0;
				}
			}
			return remainTime;
		}
	
		public float WarCryRemainDuration(){
			float remainTime = 0.0f;
			if(WarCryLastUse > 0){
				float timeDiff = (float)(UnitConverter.ConvertToTimestamp(System.DateTime.Now) - warCryUsing);
				remainTime = WarCryDuration() - timeDiff;
			}
			return remainTime;
		}

		#endregion

		#region Berserker Rage

		public bool ActivateBerserkerRage(){
			bool canActivate = false;
			if(AOMAssets.BerserkerRageASVG.GetBalance() > 0 && BerserkerRageRemainCD() <= 0){
				BerserkerRageLastUse = UnitConverter.ConvertToTimestamp(System.DateTime.Now);
				canActivate = true;
			}
			return canActivate;
		}

		public float BerserkerRageRemainCD(){
			float remainTime = 0.0f;
			if(BerserkerRageLastUse > 0){
				float timeDiff = (float)(UnitConverter.ConvertToTimestamp(System.DateTime.Now) - BerserkerRageLastUse);
				remainTime = BerserkerRageCooldown() - timeDiff;
				if(remainTime <= 0){
					BerserkerRageLastUse = 0;
				}
			}
			return remainTime;
		}
		
		public float BerserkerRageRemainDuration(){
			float remainTime = 0.0f;
			if(BerserkerRageLastUse > 0){
				float timeDiff = (float)(UnitConverter.ConvertToTimestamp(System.DateTime.Now) - berserkerRageUsing);
				remainTime = BerserkerRageDuration() - timeDiff;
			}
			return remainTime;
		}

		#endregion
		
		#region Hand Of Midas

		public bool ActivateHandOfMidas(){
			bool canActivate = false;
			if(AOMAssets.HandOfMidasASVG.GetBalance() > 0 && HandOfMidasRemainCD() <= 0){
				HandOfMidasLastUse = UnitConverter.ConvertToTimestamp(System.DateTime.Now);
				canActivate = true;
			}
			return canActivate;
		}

		public float HandOfMidasRemainCD(){
			float remainTime = 0.0f;
			if(HandOfMidasLastUse > 0){
				float timeDiff = (float)(UnitConverter.ConvertToTimestamp(System.DateTime.Now) - HandOfMidasLastUse);
				remainTime = HandOfMidasCooldown() - timeDiff;
				if(remainTime <= 0){
					HandOfMidasLastUse = 0;
				}
			}
			return remainTime;
		}
		
		public float HandOfMidasRemainDuration(){
			float remainTime = 0.0f;
			if(HandOfMidasLastUse > 0){
				float timeDiff = (float)(UnitConverter.ConvertToTimestamp(System.DateTime.Now) - handOfMidasUsing);
				remainTime = HandOfMidasDuration() - timeDiff;
			}
			return remainTime;
		}
		
		#endregion

		/// <summary>
		/// Adds up the remaining cooldowns. A skill whose effect is still running adds nothing.
		/// Heavenly Strike has no running effect to check, so it is always counted. A cooldown
		/// that has just run out adds nothing, not its overrun.
		/// </summary>
		public float TotalCooldownTime(){
			float totalTime = 0.0f;

			totalTime += Math.Max(0f, HeavenlyStrikeRemainCD());
			// The duration and cooldown calls here have side effects: a finished shadow clone is
			// reset, and each RemainCD call clears a cooldown that has run out.
			if(ShadowCloneRemainDuration() <= 0){
				totalTime += Math.Max(0f, ShadowCloneRemainCD());
			}
			if(CriticalStrikeRemainDuration() <= 0){
				totalTime += Math.Max(0f, CriticalStrikeRemainCD());
			}
			if(WarCryRemainDuration() <= 0){
				totalTime += Math.Max(0f, WarCryRemainCD());
			}
			if(BerserkerRageRemainDuration() <= 0){
				totalTime += Math.Max(0f, BerserkerRageRemainCD());
			}
			if(HandOfMidasRemainDuration() <= 0){
				totalTime += Math.Max(0f, HandOfMidasRemainCD());
			}

			return totalTime;
		}
	}

}
