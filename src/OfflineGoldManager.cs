/*
 * Tracks time away from the game and the notifications tied to it, for the whole session. When
 * focus is lost, it records the last active time in PlayerPrefs, schedules an offline-gold
 * notification and a touch-credit notification, saves gold once, and reports the highest stage.
 * When focus returns, it cancels the pending notifications and shows the offline gold button if
 * enough time has passed. Notification ids come from one counter kept in PlayerPrefs, and Start
 * clears all ids left from an earlier run. All focus, pause and quit handling waits until the
 * Soomla store has initialised.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Analytics;
using SmartLocalization;
using Soomla.Store;
using UnityEngine;

namespace Alritix.AOM
{
  public class OfflineGoldManager : MonoBehaviour
  {
    /// <summary>
    /// PlayerPrefs key holding the last active Unix-style timestamp, stored as a string.
    /// </summary>
    public const string LAST_ACTIVE_TIME = "last_active_time";

    public static OfflineGoldManager instance;

    /// <summary>
    /// Set by CheckOfflineGold and paid out by OfflineGoldDrop, so CheckOfflineGold must succeed
    /// first.
    /// </summary>
    private double offlineGoldDropAmount;

    public int currentOfflineGoldNotificationId;
    public bool offlineGoldNotificationSent;
    public double predictOfflineGoldAmount;

    public int currentMaxRubQuotaNotificationId;
    public bool maxRubQuotaNotificationSent;

    /// <summary>
    /// Shared counter for both notification kinds, so each new notification gets the next id (1, 2,
    /// …) after a reset.
    /// </summary>
    public int currentUsedNotificationId;

    // remember when notice board showed last time
    public double noticeBoardLastShowTime = 0;
    // a flag to prevent notice board from showing multiple times
    public bool noticeBoardShowing;
    private bool storeInitialized = false;
    /// <summary>
    /// Ensures gold is saved only once between losing and regaining focus, even when both focus and
    /// pause callbacks fire.
    /// </summary>
    private bool goldSaved;

    void Awake()
    {
      instance = this;
      DontDestroyOnLoad(gameObject);
      StoreEvents.OnSoomlaStoreInitialized += onStoreInitialized;
    }

    void Start()
    {
      CancelNotification();
    }

    void OnDestroy()
    {
      StoreEvents.OnSoomlaStoreInitialized -= onStoreInitialized;
    }

    private void onStoreInitialized()
    {
      storeInitialized = true;
    }

    private void CancelNotification()
    {
      currentUsedNotificationId = PlayerPrefs.GetInt("CURRENT_NOTIFICATION_ID", 0);
      currentOfflineGoldNotificationId = PlayerPrefs.GetInt("CURRENT_OFFLINE_GOLD_NOTIFICATION_ID", 0);
      currentMaxRubQuotaNotificationId = PlayerPrefs.GetInt("CURRENT_MAX_RUB_QUOTA_NOTIFICATION_ID", 0);

      // Ids of 0 mean nothing was scheduled, so only positive ids are cancelled.
      if (currentOfflineGoldNotificationId > 0)
      {
        LocalNotification.CancelNotification(currentOfflineGoldNotificationId);
      }

      if (currentMaxRubQuotaNotificationId > 0)
      {
        LocalNotification.CancelNotification(currentMaxRubQuotaNotificationId);
      }

      offlineGoldNotificationSent = false;
      currentOfflineGoldNotificationId = 0;
      PlayerPrefs.SetInt("CURRENT_OFFLINE_GOLD_NOTIFICATION_ID", currentOfflineGoldNotificationId);
      predictOfflineGoldAmount = 0;

      maxRubQuotaNotificationSent = false;
      currentMaxRubQuotaNotificationId = 0;
      PlayerPrefs.SetInt("CURRENT_MAX_RUB_QUOTA_NOTIFICATION_ID", currentMaxRubQuotaNotificationId);

      // After this the counter restarts from 0, so the first notification of this run gets id 1.
      currentUsedNotificationId = 0;
      PlayerPrefs.SetInt("CURRENT_NOTIFICATION_ID", currentUsedNotificationId);
    }

    public bool CheckOfflineGold()
    {
      bool haveOfflineGold = false;

      // If no time is stored, the default is now, so the elapsed time is 0 and no gold is granted.
      double lastActiveTime = Double.Parse(PlayerPrefs.GetString(LAST_ACTIVE_TIME, UnitConverter.ConvertToTimestamp(DateTime.Now).ToString()));
      double currentTimestamp = UnitConverter.ConvertToTimestamp(DateTime.Now);
      double goldDropAmount = 0;
      HeroCore.Instance.EffectValue.TryGetValue(EffectType.GoldDropAmount, out goldDropAmount);

      // Requires more than 20 seconds away and a positive formula result. For example, last active
      // 1000 and now 1100 give 100 seconds, which passes the first test.
      if (currentTimestamp - lastActiveTime > 20 && Formulas.OfflineGoldDrop(currentTimestamp - lastActiveTime, EnemyCore.Instance.Stage, goldDropAmount, ArtifactAssets.Artifact020.EffectValue) > 0)
      {
        haveOfflineGold = true;
        offlineGoldDropAmount = Formulas.OfflineGoldDrop(currentTimestamp - lastActiveTime, EnemyCore.Instance.Stage, goldDropAmount, ArtifactAssets.Artifact020.EffectValue);
      }

      return haveOfflineGold;
    }

    public void OfflineGoldDrop()
    {
      SoundManager.instance.PlaySoundWithType(SoundType.ButtonTouch_1);

      GameManager.instance.goldPool.GetComponent<GoldPool>().OfflineGoldDrop();
      // Adds the amount computed by the last successful CheckOfflineGold call.
      GoldBalanceEventBuffer.instance.AddValue(offlineGoldDropAmount);
      //給予離線獎勵

      PlayerPrefs.SetString(LAST_ACTIVE_TIME, UnitConverter.ConvertToTimestamp(DateTime.Now).ToString());
      //記錄遊戲離線時間

      if (GameManager.instance.offlineGoldDropBtn != null)
      {
        GameManager.instance.offlineGoldDropBtn.SetActive(false);
        //隱藏離線獎勵按鈕
      }
    }

    public void SendOfflineGoldNotification()
    {
      double goldDropAmount = 0;
      HeroCore.Instance.EffectValue.TryGetValue(EffectType.GoldDropAmount, out goldDropAmount);

      // Predicts gold for 10800 seconds (3 hours) and passes the same value to SendNotification.
      int maxOfflineSecond = 10800;

      predictOfflineGoldAmount = Formulas.OfflineGoldDrop(maxOfflineSecond, EnemyCore.Instance.Stage, goldDropAmount, ArtifactAssets.Artifact020.EffectValue);
      // This is where the last active time is recorded when the app loses focus.
      PlayerPrefs.SetString(LAST_ACTIVE_TIME, UnitConverter.ConvertToTimestamp(DateTime.Now).ToString());

      if (predictOfflineGoldAmount > 0)
      {
        currentUsedNotificationId++;
        PlayerPrefs.SetInt("CURRENT_NOTIFICATION_ID", currentUsedNotificationId);

        currentOfflineGoldNotificationId = currentUsedNotificationId;
        PlayerPrefs.SetInt("CURRENT_OFFLINE_GOLD_NOTIFICATION_ID", currentOfflineGoldNotificationId);

        LocalNotification.SendNotification(currentOfflineGoldNotificationId, maxOfflineSecond, LanguageManager.Instance.GetTextValue("game_name"), string.Format(LanguageManager.Instance.GetTextValue("offline_gold_drop_msg"), UnitConverter.ConverterDoubleToString(predictOfflineGoldAmount)), new Color32(0xff, 0x44, 0x44, 255), true, true, true, "notify_icon_big", LocalNotification.NotificationExecuteMode.ExactAndAllowWhileIdle);
        offlineGoldNotificationSent = true;
      }
    }

    public void SendRubQuotaMaxNotification()
    {
      if (GalleryCore.Instance.TouchCredit < GalleryCore.Instance.MaxTouchCredit)
      {
        currentUsedNotificationId++;
        PlayerPrefs.SetInt("CURRENT_NOTIFICATION_ID", currentUsedNotificationId);

        currentMaxRubQuotaNotificationId = currentUsedNotificationId;
        PlayerPrefs.SetInt("CURRENT_MAX_RUB_QUOTA_NOTIFICATION_ID", currentMaxRubQuotaNotificationId);

        // Time until credit is full: missing credits times the recharge time, minus the progress
        // already made on the current credit. For example, max 5, credit 2, recharge 600 and 1300
        // s since LastTouch give 3*600 - 1300%600 = 1700, truncated to int.
        int leftTime = (int)((GalleryCore.Instance.MaxTouchCredit - GalleryCore.Instance.TouchCredit) * GalleryCore.Instance.CreditRechargeTime - (UnitConverter.ConvertToTimestamp(DateTime.Now) - GalleryCore.Instance.LastTouch) % GalleryCore.Instance.CreditRechargeTime);

        // Scheduled only when credit is below max; a full quota schedules nothing.
        LocalNotification.SendNotification(currentMaxRubQuotaNotificationId, leftTime, LanguageManager.Instance.GetTextValue("game_name"), string.Format(LanguageManager.Instance.GetTextValue("rub_quota_max_msg")), new Color32(0xff, 0x44, 0x44, 255), true, true, true, "notify_icon_big", LocalNotification.NotificationExecuteMode.ExactAndAllowWhileIdle);
        maxRubQuotaNotificationSent = true;
      }
    }

    void OnApplicationFocus(bool focusStatus)
    {
      if (storeInitialized)
      {
        if (!focusStatus)
        {
          if (GameManager.instance != null)
          {
            GameManager.instance.SavePlayingDuration();
          }

          SendOfflineGoldNotification();
          SendRubQuotaMaxNotification();

          // Skips the save if a pause already saved gold.
          if (!goldSaved)
          {
            AOMStoreInventory.SaveGoldValue();
            goldSaved = true;
          }

          //玩家目前最高關卡數，透過UnityAnalytics的結果來得知每個關卡卡關的玩家比例
          if (GamePlayStatManager.Instance.reachedHighestStage)
          {
            Analytics.CustomEvent("reachHighestStage", new Dictionary<string, object>()
                {
                    { "highestStage", EnemyCore.Instance.Stage }
                });
          }
        }
        else
        {
          // Clearing the flag allows the next focus loss or pause to save gold again.
          if (goldSaved)
          {
            goldSaved = false;
          }

          // Cancels and forgets the offline-gold notification sent on the last focus loss, so it
          // never fires while the player is back in the game.
          if (offlineGoldNotificationSent)
          {
            LocalNotification.CancelNotification(currentOfflineGoldNotificationId);
            currentOfflineGoldNotificationId = 0;
            PlayerPrefs.SetInt("CURRENT_OFFLINE_GOLD_NOTIFICATION_ID", currentOfflineGoldNotificationId);
            predictOfflineGoldAmount = 0;
            offlineGoldNotificationSent = false;
          }

          if (maxRubQuotaNotificationSent)
          {
            LocalNotification.CancelNotification(currentMaxRubQuotaNotificationId);
            currentMaxRubQuotaNotificationId = 0;
            PlayerPrefs.SetInt("CURRENT_MAX_RUB_QUOTA_NOTIFICATION_ID", currentMaxRubQuotaNotificationId);
            maxRubQuotaNotificationSent = false;
          }

          if (GameManager.instance != null)
          {
            GameManager.instance.gameStartTime = DateTime.Now;

            // show NoticeBoard if it was shown ever
            if (instance.noticeBoardLastShowTime > 0)
            {
              GameManager.instance.ShowNoticeBoard();
            }

            // CheckOfflineGold also stores the amount that the button's OfflineGoldDrop will pay.
            if (CheckOfflineGold())
            {
              GameManager.instance.offlineGoldDropBtn.SetActive(true);
            }
          }
        }
      }
    }

    void OnApplicationPause(bool pauseStatus)
    {
      if (storeInitialized)
      {
        if (pauseStatus)
        {
          // Shares the goldSaved guard with focus handling, so losing focus and then pausing saves
          // only once.
          if (!goldSaved)
          {
            AOMStoreInventory.SaveGoldValue();
            goldSaved = true;
          }
        }
        else
        {
          if (goldSaved)
          {
            goldSaved = false;
          }
        }
      }
    }

    void OnApplicationQuit()
    {
      if (storeInitialized)
      {
        // Saves only if focus or pause has not already saved since the last resume.
        if (!goldSaved)
        {
          AOMStoreInventory.SaveGoldValue();
          goldSaved = true;
        }
      }

      // Runs even before store initialisation, unlike the save above.
      if (SocialManager.Instance != null)
      {
        SocialManager.Instance.SignIn(false, null, null);
      }
    }
  }
}
