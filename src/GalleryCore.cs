/*
 * Holds the 24 gallery entries and a touch-credit budget that refills over time. Credits, the
 * maximum and the time the refill timer started live in static fields and are saved to PlayerPrefs
 * by the property setters. RecalAll loads them and applies two artifacts, one raising the maximum
 * and one shortening the refill period. Touch spends a credit and starts the timer, and
 * RecalTouchCredit adds one credit per full period elapsed and returns the time left to the next
 * credit as text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alritix.AOM;

namespace Alritix.AOM{
	public class GalleryCore
	{
		private const string PP_GALLERY_GIRL_TOUCH_CREDIT = "PP_GALLERY_GIRL_TOUCH_CREDIT";
		private const string PP_GALLERY_GIRL_TOUCH_CREDIT_MAX = "PP_GALLERY_GIRL_TOUCH_CREDIT_MAX";
		private const string PP_GALLERY_GIRL_LAST_TOUCH = "PP_GALLERY_GIRL_LAST_TOUCH";

		private static GalleryCore instance;
		private GalleryCore(){

		}
	
		#region GAME DATA

		public static Gallery Girl001 = new Gallery("001");
		public static Gallery Girl002 = new Gallery("002");
		public static Gallery Girl003 = new Gallery("003");
		public static Gallery Girl004 = new Gallery("004");
		public static Gallery Girl005 = new Gallery("005");
		public static Gallery Girl006 = new Gallery("006");
		public static Gallery Girl007 = new Gallery("007");
		public static Gallery Girl008 = new Gallery("008");
		public static Gallery Girl009 = new Gallery("009");
		public static Gallery Girl010 = new Gallery("010");
		public static Gallery Girl011 = new Gallery("011");
		public static Gallery Girl012 = new Gallery("012");
		public static Gallery Girl013 = new Gallery("013");
		public static Gallery Girl014 = new Gallery("014");
		public static Gallery Girl015 = new Gallery("015");
		public static Gallery Girl016 = new Gallery("016");
		public static Gallery Girl017 = new Gallery("017");
		public static Gallery Girl018 = new Gallery("018");
		public static Gallery Girl019 = new Gallery("019");
		public static Gallery Girl020 = new Gallery("020");
		public static Gallery Girl021 = new Gallery("021");
		public static Gallery Girl022 = new Gallery("022");
		public static Gallery Girl023 = new Gallery("023");
		public static Gallery Girl024 = new Gallery("024");
		
		/// <summary>
		/// GetGirlWithID and OwnedGirls search this list in this order.
		/// </summary>
		public static List<Gallery> Girls = new List<Gallery>()
		{ Girl001, Girl002, Girl003, Girl004, Girl005, Girl006, Girl007, Girl008, Girl009, Girl010,
		  Girl011, Girl012, Girl013, Girl014, Girl015, Girl016, Girl017, Girl018, Girl019, Girl020,
		  Girl021, Girl022, Girl023, Girl024
		};
		#endregion
		
		/// <summary>
		/// The state is static, so it is shared by every access through Instance.
		/// </summary>
		private static int touchCredit = 5;
		private static int touchCredit_Max = 5;
		private static double lastTouch = 0;
			
		#region LOGIC
		
		public static GalleryCore Instance
		{
			get
			{
				if (instance == null){
					instance = new GalleryCore();
				}
                return instance;
			}
		}

		public void RecalAll(){
			// Read straight into the field, so the value is not clamped; a missing key defaults to
			// the maximum current at that moment, before the artifact adjustment below.
			touchCredit = PlayerPrefs.GetInt(PP_GALLERY_GIRL_TOUCH_CREDIT, touchCredit_Max);
			
			if(ArtifactAssets.Artifact031.GetBalance() > 0){
				// Adds effect value × 100 credits on top of 5, so 0.03 gives 8.
				RecalMaxTouchCredit((int)(ArtifactAssets.Artifact031.EffectValue*100));
			}
			else{
				touchCredit_Max = 5;
			}
			
			lastTouch = double.Parse(PlayerPrefs.GetString(PP_GALLERY_GIRL_LAST_TOUCH, "0"));

			if(ArtifactAssets.Artifact030.GetBalance() > 0){
				// The period becomes 3600 × (1 - effect), rounded, so 0.25 gives 2700.
				RecalCreditRechargeTime( 1 - ((float)ArtifactAssets.Artifact030.EffectValue));
			}
			else{
				creditRechargeTime = 3600;
			}
		}

		#endregion


		#region PROPERTY
		
		public int MaxTouchCredit{
			get{ return touchCredit_Max;}
			set{ touchCredit_Max = value; PlayerPrefs.SetInt(PP_GALLERY_GIRL_TOUCH_CREDIT_MAX, touchCredit_Max);}
		}
		
		public int TouchCredit{
			get{ return touchCredit;}
			// Clamps to the maximum, so adding credits never overfills.
			set{ touchCredit = Math.Min(value, touchCredit_Max); PlayerPrefs.SetInt(PP_GALLERY_GIRL_TOUCH_CREDIT, touchCredit);}
		}
	
		public double LastTouch{
			get{ return lastTouch;}
			set{ lastTouch = value; PlayerPrefs.SetString(PP_GALLERY_GIRL_LAST_TOUCH, value.ToString());}
		}			
	
		private int creditRechargeTime = 3600; //1 h
		public int CreditRechargeTime{
			get{ return creditRechargeTime;}
			set{ creditRechargeTime = value;}
		}
		
		public string RecalTouchCredit(){
			// Whole periods elapsed become credits, and the timer moves forward by exactly those
			// periods so the remainder carries over. With a period of 3600 and 8000 elapsed, 2
			// credits are added and the timer advances 7200, leaving 800 toward the next credit.
			// Once the credits are full, the timer is cleared.
			if(LastTouch != 0 && TouchCredit < MaxTouchCredit){
				if((UnitConverter.ConvertToTimestamp(System.DateTime.Now) - LastTouch) >= CreditRechargeTime){
					int rechargedCredit = (int)(UnitConverter.ConvertToTimestamp(System.DateTime.Now) - LastTouch) / CreditRechargeTime;
					TouchCredit += rechargedCredit;
					LastTouch 	+= rechargedCredit * CreditRechargeTime; 
					if(TouchCredit >= MaxTouchCredit){
						LastTouch = 0;
					}
				}
			}
			else if(TouchCredit >= MaxTouchCredit){
				LastTouch = 0;
			}
			// The time to the next credit is the period minus the elapsed time modulo the period.
			return UnitConverter.SecondsToMinsAndSeconds(CreditRechargeTime - (UnitConverter.ConvertToTimestamp(System.DateTime.Now) - lastTouch) % CreditRechargeTime);
		}
		
		#endregion

		public bool CanTouch(){
			return TouchCredit > 0;
		}
		
		public void Touch(){
			if(CanTouch()){
				TouchCredit--;
				// The timer starts only on the first spend after it was last cleared, so later
				// touches do not push back the next credit.
				if(LastTouch == 0){
					LastTouch = UnitConverter.ConvertToTimestamp(System.DateTime.Now);
				}		
			}
		}

		public Gallery GetGirlWithID(string id){
			Gallery ga = null;
			for(int i = 0; i < Girls.Count; i++){
				// A substring match, so the first entry whose id contains the argument wins;
				// returns null if none does.
				if(Girls[i].girlId.Contains(id)){
					ga = Girls[i];
					break;
				}
			}
			return ga;
		}


		public bool OwnedGirls(){
			bool result = false;
			for(int i = 0; i < Girls.Count; i++){
				// True as soon as any entry has the Killed status.
				if(Girls[i].Status ==  MonsterGirlStatus.Killed){
					result = true;
					break;
				}
			}
			return result;
		}

		public void RechargingTouchCredit(int val){
			TouchCredit = val + TouchCredit;
			if(TouchCredit >= MaxTouchCredit){
				LastTouch = 0;	
			}
		}

		public void RecalCreditRechargeTime(float val){
			CreditRechargeTime = Mathf.RoundToInt(3600*val);
			GameManager.instance.UpdateTouchCredit();
		}

		public void RecalMaxTouchCredit(int val){
			MaxTouchCredit = val + 5;
			GameManager.instance.UpdateTouchCredit();
		}
	}
}
