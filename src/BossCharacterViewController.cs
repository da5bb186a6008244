using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization;
using UnityEngine.Analytics;
using System;
using ChartboostSDK;

namespace Alritix.AOM
{
    /// <summary>
    /// View for displaying boss character info.
    /// </summary>
    public class BossCharacterViewController : UIPageViewController
    {
        /// <summary>
        /// Gets or sets the game object containing IOS patch.
        /// </summary>
        /// <value>The ios reject.</value>
        public GameObject ios_reject;

        /// <summary>
        /// Gets or sets the boss character's name.
        /// </summary>
        /// <value>The name of the boss character.</value>
        public Text bossCharacter_Name_Text;

        /// <summary>
        /// Gets or sets the boss character's level text.
        /// </summary>
        /// <value>The boss character's level text.</value>
        public Text pointLevel_Text;
        
        /// <summary>
        /// Gets or sets the point text which shows after the point level.
        /// </summary>
        /// <value>The point text.</value>
        public Text point_Text;

        /// <summary>
        /// Gets or sets the reward text related to diamond.
        /// </summary>
        /// <value>The reward text diamond.</value>
        public Text reward_Text_Diamond;

        /// <summary>
        /// Gets or sets the reward text related to relic.
        /// </summary>
        /// <value>The reward text relic.</value>
        public Text reward_Text_Relic;

        /// <summary>
        /// Gets or sets the animator is used to play level up animation.
        /// </summary>
        /// <value>The point level up animator.</value>
        public Animator pointLevelUp_Animator;

        /// <summary>
        /// Gets or sets the animator is used to play point increase animation.
        /// </summary>
        /// <value>The point increase animator.</value>
        public Animator pointIncrease_Animator;

        /// <summary>
        /// Gets or sets the gameobject includes point slider and the slider itself.
        /// </summary>
        /// <value>The character point slider panel.</value>
		public GameObject characterPointSliderPanel;

        /// <summary>
        /// Gets or sets the point slider.
        /// </summary>
        /// <value>The character point slider.</value>
        public Slider characterPointSlider;

        /// <summary>
        /// Gets or sets the exp slider panel.
        /// </summary>
        /// <value>The character exp slider panel.</value>
        public GameObject characterExpSliderPanel;

        /// <summary>
        /// Gets or sets the current exp slider.
        /// </summary>
        /// <value>The character current exp slider.</value>
        public Slider characterCurrentExpSlider;

        /// <summary>
        /// Gets or sets the touch credit grounp.
        /// </summary>
        /// <value>The touch credit group.</value>
        public GameObject touchCredit_Group;

        /// <summary>
        /// Gets or sets the touch credit text.
        /// </summary>
        /// <value>The touch credit text.</value>
        public Text touchCredit_Text;

        /// <summary>
        /// Gets or sets the touch credit recover timer.
        /// </summary>
        /// <value>The touch credit recover timer.</value>
        public Text touchCreditRecoverTimer_Text;

        /// <summary>
        /// Gets or sets the max credit.
        /// </summary>
        /// <value>The max credit.</value>
        public GameObject maxCredit;

        /// <summary>
        /// Gets or sets the character point level.
        /// </summary>
        /// <value>The character point level.</value>
        public GameObject[] characterPointLevel;

        /// <summary>
        /// Gets or sets the hand cursor.
        /// </summary>
        /// <value>The hand cursor.</value>
		public GameObject handCursor;

        /// <summary>
        /// Gets or sets the heart object pool.
        /// </summary>
        /// <value>The heart object pool.</value>
		public ObjectPool heartObjectPool;

        /// <summary>
        /// Gets or sets the heart effect layout group.
        /// </summary>
        /// <value>The heart effect layout group.</value>
		public GameObject heartEffectLayout_Group;

        /// <summary>
        /// Gets or sets the reward image using at diamond.
        /// </summary>
        /// <value>The reward image diamond.</value>
        public Image rewardImageDiamond;

        /// <summary>
        /// Gets or sets the reward image using at relic.
        /// </summary>
        /// <value>The reward image relic.</value>
        public Image rewardImageRelic;

        /// <summary>
        /// Gets or sets the game object includes reward table.
        /// </summary>
        /// <value>The info reward table.</value>
        public GameObject infoRewardTable;

        /// <summary>
        /// Gets or sets the battery recharge button.
        /// </summary>
        /// <value>The battery watch ad button.</value>
        public GameObject watchAdButton;

        /// <summary>
        /// Gets the gallery core manager.
        /// </summary>
        private FieldGuideManager fieldGuideManager;

        /// <summary>
        /// Value is used to be an anchor point which is used to be a condition to check touch exp or not.
        /// </summary>
        private Vector2 clickV2;

        /// <summary>
        /// V2 is used to be a condition to check touch exp or not
        /// </summary>
        private Vector2 touchV2;

        /// <summary>
        /// Defines Minimum touch distance in screen width and height to check touch exp.
        /// </summary>
        private float touchMin;

        /// <summary>
        /// Gets or sets the point level to use to check character current level.
        /// </summary>
        private int currPointLevel;

        /// <summary>
        /// Gets or sets the currently selected level index.
        /// </summary>
		private int currSelectedIndex = 1;

        /// <summary>
        /// Gets or sets the gallery data of current selected character.
        /// </summary>
        private Gallery currCharacterGallery;

        private bool interactable = true;

        /// <summary>
        /// Gets or sets the background.
        /// </summary>
        private GameObject background;

        /// <summary>
        /// Gets or sets the effect timer.
        /// </summary>
		private float effectTimer;

        /// <summary>
        /// Gets or sets the effect time.
        /// </summary>
        private float effectTime = 0.1f;

        /// <summary>
        /// Gets or sets the exp of touching character by ArtifactAssets.Artifact032.EffectValue.
        /// </summary>
        private int touchExp;

        /// <summary>
        /// Start this instance.
        /// </summary>
        protected override void Start ()
        {
            base.Start ();    
            AddListener();
            parentPageViewName = "FieldGuideView";
            fieldGuideManager = FieldGuideManager.Instance;
            heartObjectPool = transform.GetComponentInChildren<ObjectPool>();
            background = (GameObject)Instantiate(Resources.Load("Background/CharacterView_Background"));
            // The Artifact032 bonus multiplies rub exp by 100 when it is owned. For example, an
            // EffectValue of 0.5 gives (1 + 0.5) × 100 = 150 exp per rub. Without the artifact
            // each rub gives 1 exp.
            touchExp = ArtifactAssets.Artifact032.GetBalance () > 0 ? Convert.ToInt32((1 + ArtifactAssets.Artifact032.EffectValue) * 100) : 1;
            StartCoroutine(LoadSelectedBossCharacter());
            // The IOS patch object is shown only when the version check passes. Update also does
            // nothing at all unless the version check passes.
            ios_reject.SetActive(VersionCheckerManager.Instance.VersionPass);
        }

        private void AddListener()
        {
            // Listen to all impression-related events
            Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
            Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
            Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
            Chartboost.didClickRewardedVideo += didClickRewardedVideo;
            Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
            Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
            Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
        }

        private void RemoveListener()
        {
            Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
            Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
            Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
            Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
            Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
            Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
            Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            if(VersionCheckerManager.Instance.VersionPass)
            {
                // Input is read when there are credits left, or once the character is past level
                // 4. Past level 4, interactable is false, so rubbing still plays sound and
                // animation but gives no exp or credit use.
                if (GalleryCore.Instance.TouchCredit > 0 || currPointLevel > 4)
                {
                    switch (Application.platform)
                    {
                        case RuntimePlatform.OSXEditor:
                        case RuntimePlatform.WindowsEditor:
                        case RuntimePlatform.WindowsPlayer:
                        case RuntimePlatform.OSXPlayer:
                            touchMin = 10f;
                            MouseControl(interactable);
                            break;
                        case RuntimePlatform.IPhonePlayer:
                        case RuntimePlatform.Android:
                            touchMin = 10f;
                            TouchControl(interactable);
                            break;
                    }
                }

                // When credits run out below the max level, the cursor and exp bar are hidden.
                // Otherwise they would stay on screen from the last rub.
                if (GalleryCore.Instance.TouchCredit <= 0 && currPointLevel <= 4)
                {
                    if (handCursor.activeInHierarchy)
                    {
                        handCursor.SetActive(false);
                    }

                    if (characterExpSliderPanel.activeInHierarchy)
                    {
                        characterExpSliderPanel.SetActive(false);
                    }
                }

                if (touchCreditRecoverTimer_Text.gameObject.activeInHierarchy)
                {
                    touchCreditRecoverTimer_Text.text = GalleryCore.Instance.RecalTouchCredit();
                }

                // The credit label is compared with the live values every frame. Any change made
                // elsewhere, such as a timed refill or an ad reward, then updates the label and
                // the interactable flag.
                if (touchCredit_Text.text != GalleryCore.Instance.TouchCredit + "/" + GalleryCore.Instance.MaxTouchCredit)
                {
                    UpdateCharacterTouchCredit();
                }

                // The ad button is shown only while credits are below the max and a rewarded video
                // is cached at MainMenu.
                if (GalleryCore.Instance.TouchCredit < GalleryCore.Instance.MaxTouchCredit && Chartboost.hasRewardedVideo(CBLocation.MainMenu))
                {
                    if (!watchAdButton.activeSelf)
                    {
                        watchAdButton.SetActive(true);
                    }
                }
                else
                { 
                    if (watchAdButton.activeSelf)
                    {
                        watchAdButton.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the rubbing control by cursor position using mouse.
        /// </summary>
        /// <param name="interactable">If set to <c>true</c> interactable.</param>
        private void MouseControl(bool interactable)
        {
            if (Input.GetMouseButtonDown(0))
            {
                clickV2 = Input.mousePosition;
                handCursor.transform.position = clickV2;
            }

            // clickV2 starts at (0,0) and is seeded from the current mouse position. This stops
            // the first held frame from counting as a large drag measured from the corner of the
            // screen.
            if (clickV2 == new Vector2(0, 0))
            {
                clickV2 = Input.mousePosition;
                handCursor.transform.position = clickV2;
            }

            if (Input.GetMouseButton(0))
            {
                bool isValid = false;

                float x = Mathf.Abs(Input.mousePosition.x - clickV2.x);
                float y = Mathf.Abs(Input.mousePosition.y - clickV2.y);

                // The rub only counts while the pointer is over a 2D collider. This uses a
                // zero-length raycast at the world point under the pointer.
                Vector3 wp = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                Vector2 vp = new Vector2(wp.x, wp.y);
                RaycastHit2D hit = Physics2D.Raycast(vp, Vector2.zero);

                if (hit.collider != null)
                {
                    if (!isValid)
                    {
                        // Horizontal and vertical movement each count on their own. A diagonal
                        // move past touchMin on both axes calls UpdateCharacterCurrentExp twice in
                        // the same frame.
                        if (x > touchMin)
                        {
                            if (Input.mousePosition.x != clickV2.x)
                            {
                                if (interactable)
                                {
                                    UpdateCharacterCurrentExp();
                                }
                                isValid = true;
                            }
                        }

                        if (y > touchMin)
                        {
                            if (Input.mousePosition.y != clickV2.y)
                            {
                                if (interactable)
                                {
                                    UpdateCharacterCurrentExp();
                                }
                                isValid = true;
                            }
                        }

                        // Small moves reset the anchor point, so slow creeping never builds up
                        // into a valid rub.
                        if (!isValid)
                        {
                            clickV2 = Input.mousePosition;
                        }
                        else
                        {
                            // Sound, animation and heart effects are throttled to one every
                            // effectTime, which is 0.1 seconds. The timer only counts up on frames
                            // with a valid rub.
                            if (effectTimer >= effectTime)
                            {
                                effectTimer = 0f;
                                SoundManager.instance.PlaySoundWithType(SoundType.HandCaress_1);
                                fieldGuideManager.bossCharacter.TouchAnimation();
                                if (interactable)
                                {
                                    GameObject heart = heartObjectPool.GetPooledObject();

                                    // The pool can return nothing when it is empty. In that case
                                    // the heart effect is skipped for this tick.
                                    if (heart)
                                    {
                                        HeartEffectObj heartObj = heart.GetComponent<HeartEffectObj>();
                                        heartObj.Spawn(pointLevel_Text.transform.position, this);
                                        heart.SetActive(true);
                                    }
                                }
                            }
                            else
                            {
                                effectTimer += Time.deltaTime;
                            }
                        }
                    }

                    // After a valid move the anchor point follows the pointer. The next move is
                    // then measured from here, not from where the press began.
                    if (isValid)
                    {
                        clickV2 = Input.mousePosition;
                    }

                    if (!handCursor.activeInHierarchy)
                    {
                        handCursor.SetActive(true);
                    }
                }

                handCursor.transform.position = Vector3.Slerp(handCursor.transform.position, Input.mousePosition, 20f * Time.deltaTime);
            }
            else
            {
                // Releasing the pointer drops any partial slider progress. Only completed fills
                // grant exp.
                if (interactable)
                {
                    characterCurrentExpSlider.value = 0f;

                    characterExpSliderPanel.SetActive(false);
                }

                handCursor.SetActive(false);
            }

        }

        /// <summary>
        /// Updates the rubbing control by cursor position using touch.
        /// </summary>
        /// <param name="interactable">If set to <c>true</c> interactable.</param>
        private void TouchControl(bool interactable)
        {
            if(Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch (0);

                // touchV2 is seeded only when it equals (-1,-1). Its default value is (0,0), so
                // until a Began phase lands on the collider, distances are measured from (0,0).
                if (touchV2 == new Vector2 (-1, -1)) {
                    touchV2 = touch.position;
                }

                Vector3 wp = Camera.main.ScreenToWorldPoint(touch.position);

                Vector2 vp = new Vector2 (wp.x, wp.y);
                RaycastHit2D hit = Physics2D.Raycast(vp, Vector2.zero);

                if (hit.collider != null) {

                    // Only Moved frames can grant exp. The anchor point is set on Began, but only
                    // if the touch starts over the collider.
                    switch (touch.phase) {

                    case TouchPhase.Began:
                        touchV2 = touch.position;
                        handCursor.transform.position = touchV2;
                        break;
                    case TouchPhase.Stationary:
                        break;
                    case TouchPhase.Moved:
                        bool isValid = false;

                        float x = Mathf.Abs (touch.position.x - touchV2.x);
                        float y = Mathf.Abs (touch.position.y - touchV2.y);

                        if (!isValid)
                        {
                            if (x > touchMin) 
                            {
                                if (touch.position.x != touchV2.x) 
                                {
                                    if(interactable)
                                    {
                                        UpdateCharacterCurrentExp ();
                                    }
                                    isValid = true;
                                }
                            }

                            if (y > touchMin) 
                            {
                                if (touch.position.y != touchV2.y) 
                                {
                                    if(interactable)
                                    {
                                        UpdateCharacterCurrentExp ();
                                    }
                                    isValid = true;
                                }
                            }

                            if (!isValid) 
                            {
                                touchV2 = touch.position;
                            }
                            else 
                            {
                                if (effectTimer >= effectTime) 
                                {
                                    effectTimer = 0f;
                                    SoundManager.instance.PlaySoundWithType (SoundType.HandCaress_1);
                                    fieldGuideManager.bossCharacter.TouchAnimation ();

                                    if(interactable)
                                    {
                                        GameObject heart = heartObjectPool.GetPooledObject();

                                        if (heart) 
                                        {
                                            HeartEffectObj heartObj = heart.GetComponent<HeartEffectObj>();
                                            heartObj.Spawn(pointLevel_Text.transform.position, this);
                                            heart.SetActive(true);
                                        }
                                    }
                                }
                                else
                                {
                                    effectTimer += Time.deltaTime;
                                }
                            }
                        }

                        if(isValid)
                        {
                            touchV2 = touch.position;
                        }
                        break;
                    case TouchPhase.Ended:
                        break;
                    case TouchPhase.Canceled:
                        break;
                    }

                    if (!handCursor.activeInHierarchy)
                        handCursor.SetActive (true);
                    
                }
                    
                // The cursor eases toward the anchor point rather than the finger position. So it
                // trails the touch by up to touchMin pixels.
                handCursor.transform.position = Vector3.Slerp (handCursor.transform.position, touchV2, 20f * Time.deltaTime);
            }
            else if(Input.touchCount < 1)
            {
                if (interactable) {
                    characterCurrentExpSlider.value = 0f;

                    characterExpSliderPanel.SetActive(false);
                }
                handCursor.SetActive (false);
            }
        }

        /// <summary>
        /// Updates the character touch credit.
        /// </summary>
        private void UpdateCharacterTouchCredit()
        {
            touchCredit_Text.text = GalleryCore.Instance.TouchCredit + "/" + GalleryCore.Instance.MaxTouchCredit;
            // The refill timer is shown only while credits are below the max. The max label is
            // shown only at the max.
            touchCreditRecoverTimer_Text.gameObject.SetActive(GalleryCore.Instance.TouchCredit != GalleryCore.Instance.MaxTouchCredit);
            maxCredit.SetActive(GalleryCore.Instance.TouchCredit == GalleryCore.Instance.MaxTouchCredit);
            // Rubbing gains exp only with at least one credit and a level of 4 or below.
            interactable = GalleryCore.Instance.TouchCredit > 0 && currPointLevel <= 4;
        }

        /// <summary>
        /// Method is used to update character current exp.
        /// </summary>
        private void UpdateCharacterCurrentExp()
        {
            characterExpSliderPanel.SetActive(true);
            characterCurrentExpSlider.value += 0.01f;

            if (characterCurrentExpSlider.value >= 1f)
            {
                characterCurrentExpSlider.value = 0f;

                // The slider works as a progress bar for one rub step. It gains 0.01 per valid
                // move, so it takes about 100 valid moves to fill. Each fill adds touchExp to the
                // gallery exp and spends one touch credit through GalleryCore.Touch.
                currCharacterGallery.Exp += touchExp;

                // This compares against the cached level, so only a rise in level triggers the
                // level-up path. If exp crosses more than one threshold in a single step, the
                // rewards only cover the level reached, not the levels skipped.
                if (currCharacterGallery.Level () > currPointLevel) 
                {
                    BossCharacterPointLevelUp ();
                }

                point_Text.text = LanguageManager.Instance.GetTextValue ("gallery_intimacyExp") + ": ";
                // Levels range from 1 to 5. levels is indexed by the current level, so it must
                // hold at least 5 entries. At level 5 and above the text shows MAX and the array
                // is not read.
                point_Text.text += currPointLevel < 5 ? currCharacterGallery.CalExp + "/" + currCharacterGallery.levels [currPointLevel].ToString () : "MAX";
                // This is the fraction of exp toward the next level. For example, a CalExp of 30
                // with a threshold of 120 gives 0.25. At level 5 the slider stays full.
                characterPointSlider.value = currPointLevel < 5 ? (float)currCharacterGallery.CalExp / (float)currCharacterGallery.levels [currPointLevel] : 1f;

                GalleryCore.Instance.Touch ();
                // A level-up in this step opened the reward overlay, which keeps rubbing blocked.
                bool rewardOverlayOpen = !interactable;
                UpdateCharacterTouchCredit ();
                interactable = interactable && !rewardOverlayOpen;

                //Send Analytics
                Dictionary<string, object> rubMoetanDictionary = new Dictionary<string, object>
                {
                    { "moetanId", currCharacterGallery.girlId }
                };

                Analytics.CustomEvent ("rubMoetan", rubMoetanDictionary);
            }
        }

        /// <summary>
        /// Updates the view for the selected level index.
        /// </summary>
        /// <param name="isChangeSprite">If set to <c>true</c> the character sprite is reloaded.</param>
        private void UpdateCharacterCurrentIndex(bool isChangeSprite)
        {
            if (isChangeSprite)
            {
                //Load Moetan

                string bundleName = AOMAssetBundlesConstant.MoetanBundleNameById(int.Parse(currCharacterGallery.girlId));

                // Selected index 5 reuses the base04 art, so levels 4 and 5 share a sprite. Any
                // other index leaves the current sprite unchanged.
                switch (currSelectedIndex)
                {
                    case 1:
                        AssetBundleLoader.Instance.LoadSpriteAsset(bundleName, "mo_" + currCharacterGallery.girlId + "_base01", fieldGuideManager.bossCharacter.spriteRenderer , () => { return; });
                        break;
                    case 2:
                        AssetBundleLoader.Instance.LoadSpriteAsset(bundleName, "mo_" + currCharacterGallery.girlId + "_base02", fieldGuideManager.bossCharacter.spriteRenderer , () => { return; });
                        break;
                    case 3:
                        AssetBundleLoader.Instance.LoadSpriteAsset(bundleName, "mo_" + currCharacterGallery.girlId + "_base03", fieldGuideManager.bossCharacter.spriteRenderer , () => { return; });
                        break;
                    case 4:
                    case 5:
                        AssetBundleLoader.Instance.LoadSpriteAsset(bundleName, "mo_" + currCharacterGallery.girlId + "_base04", fieldGuideManager.bossCharacter.spriteRenderer , () => { return; });
                        break;
                }
            }

            interactable = GalleryCore.Instance.TouchCredit > 0 && currPointLevel <= 4;

            heartEffectLayout_Group.SetActive(currPointLevel <= 4);
            characterPointSliderPanel.SetActive(currPointLevel <= 4);
            infoRewardTable.SetActive(currPointLevel <= 4);
            characterCurrentExpSlider.value = 0f;
            characterExpSliderPanel.SetActive(false);
            touchCredit_Group.SetActive(currPointLevel <= 4);
        }

        private void BossCharacterPointLevelUp()
        {
            // The cached level is refreshed before the buttons and rewards are read, because they
            // use the new level.
            currPointLevel = currCharacterGallery.Level ();
            pointLevel_Text.text = currPointLevel.ToString ();

            for (int i = 0; i < characterPointLevel.Length; i++) 
            {
                // Buttons below the new level unlock. The one at index level - 1 shows its pressed
                // sprite as the current marker.
                characterPointLevel [i].GetComponent<Button>().interactable = i < currPointLevel;
                characterPointLevel [i].transform.FindChild ("Lock").gameObject.SetActive(i >= currPointLevel);
                characterPointLevel [i].GetComponent<Image> ().sprite = currPointLevel - 1 == i ? characterPointLevel [i].GetComponent<Button> ().spriteState.pressedSprite : characterPointLevel [i].GetComponent<Button> ().spriteState.highlightedSprite;

                // Not every level button has an UnlockStage child, so it is checked for null
                // before use.
                if (characterPointLevel [i].transform.FindChild ("UnlockStage") != null) {
                    characterPointLevel [i].transform.FindChild ("UnlockStage").gameObject.SetActive(i >= currPointLevel);
                }
            }

            // The panels are refreshed without reloading the sprite. The art changes when the
            // overlay closes and selects the next index.
            UpdateCharacterCurrentIndex(false);

            pointLevelUp_Animator.Play ("LoveLevelUp");

            SoundManager.instance.PlaySoundWithType(SoundType.LoveLevelUp_1);

			int rewardRow = 0;

			// The row choice is ordered by girlId: ids parsed below 5 read row 0 and all others
			// read row 1. girlId must parse as an integer, or int.Parse throws here before any
			// reward is given.
			if (int.Parse (currCharacterGallery.girlId) < 5)
				rewardRow = 0;
			else
				rewardRow = 1;

			// Level-up rewards are looked up by row and column: the row is rewardRow and the column
			// is currPointLevel - 2. So the first level-up, to level 2, reads column 0, and level
			// 5 reads column 3. A level of 1 or lower would give a negative column index and
			// throw.
			int diamondVal = fieldGuideManager.diamondVal[rewardRow,currPointLevel - 2];
			int relicVal = fieldGuideManager.relicVal[rewardRow,currPointLevel - 2];

			// A relic reward of zero hides the relic image and text, but GiveRelic is still called
			// with zero. The diamond text is always shown.
			rewardImageRelic.gameObject.SetActive(relicVal != 0);
			reward_Text_Relic.gameObject.SetActive (relicVal != 0);

			reward_Text_Diamond.text = "x " + diamondVal.ToString ();
			reward_Text_Relic.text = "x " + relicVal.ToString ();

            // Rewards are granted at the moment the level rises, not when the overlay closes. Each
            // call to this method therefore pays out once for the level it reaches.
            AOMStoreInventory.GiveDiamond (diamondVal);
            AOMStoreInventory.GiveRelic (relicVal);

            // Rubbing stays blocked while the level-up overlay is open. CloseRewardOverlay works
            // out interactable again from credits and level.
            interactable = false;
        }

        /// <summary>
        /// Method to close reward overlay and switch to the next level index.
        /// </summary>
        public void CloseRewardOverlay()
        {
            pointLevelUp_Animator.Play ("LoveLevelUp_Finish");

            interactable = GalleryCore.Instance.TouchCredit > 0 && currPointLevel <= 4;

            // The view moves to the level just reached, whichever level was being viewed.
            SelectBossCharacterIndex (currPointLevel);
        }

        /// <summary>
        /// Load Current Selected Boss Character 
        /// </summary>
        private IEnumerator LoadSelectedBossCharacter()
        {
            // The boss id is the 1-based selected index padded to three digits, so index 0 gives
            // "001".
            currCharacterGallery = GalleryCore.Instance.GetGirlWithID((fieldGuideManager.currentSelectedBossIndex + 1).ToString("000"));
            currCharacterGallery.ReachedNewGallery();
            bossCharacter_Name_Text.text = LanguageManager.Instance.GetTextValue(fieldGuideManager.bossCharacter.name + "_name");

            //Data
            currPointLevel = currCharacterGallery.Level ();

            // The view opens on the art for the highest level reached.
            currSelectedIndex = currPointLevel;

            pointLevel_Text.text = currPointLevel.ToString ();
            point_Text.text = LanguageManager.Instance.GetTextValue ("gallery_intimacyExp") + ": ";
            point_Text.text += currPointLevel < 5 ? currCharacterGallery.CalExp + "/" + currCharacterGallery.levels [currPointLevel].ToString () : "MAX";
            characterPointSlider.value = currPointLevel < 5 ? (float)currCharacterGallery.CalExp / (float)currCharacterGallery.levels [currPointLevel] : 1f;

            //Level Button Lock

            for (int i = 0; i < characterPointLevel.Length; i++) 
            {
                if (characterPointLevel [i].activeSelf) {
                    characterPointLevel [i].GetComponent<Button> ().interactable = i < currPointLevel;
                    characterPointLevel [i].GetComponent<Image> ().sprite = currPointLevel - 1 == i ? characterPointLevel [i].GetComponent<Button> ().spriteState.pressedSprite : characterPointLevel [i].GetComponent<Button> ().spriteState.highlightedSprite;
                    characterPointLevel [i].transform.FindChild ("Lock").gameObject.SetActive (i >= currPointLevel);

                    //Unlock Stage Text
                    if (i != 0) 
                    {
                        characterPointLevel [i].transform.FindChild ("UnlockStage").gameObject.SetActive (i >= currPointLevel);
                        characterPointLevel [i].transform.FindChild ("UnlockStage").GetComponent<Text> ().text = LanguageManager.Instance.GetTextValue ("gallery_unlockLoveLV") + " " + (i + 1).ToString ();
                    }
                }
            }

            UpdateCharacterCurrentIndex (true);
            UpdateCharacterTouchCredit ();

            // Waiting one frame lets the view settle before the loading overlay is hidden and the
            // tutorial check runs.
            yield return null;

            fieldGuideManager.ShowLoadingOverlay (false, false);

            // Tutorial 9 and the rub instructions are shown only until that tutorial has been
            // completed.
            if(!TutorialManager.Instance.CheckTutorialCompletedById(9))
            {
                TutorialManager.Instance.TriggerTutorial (9);
                ShowRubInstructionOverlay ();
            }
        }
        #region Level Selection

        public void SelectBossCharacterIndex(int index)
        {
            // Selecting the index that is already selected does nothing, so the spawn animation
            // and sprite reload do not replay.
            if (index != currSelectedIndex) 
            {
                fieldGuideManager.bossCharacter.SpawnAnimation ();
                currSelectedIndex = index;
                UpdateCharacterCurrentIndex (true);

                for (int i = 0; i < characterPointLevel.Length; i++) 
                {
                    // Unlock state follows the reached level, while the highlight follows the
                    // chosen index.
                    characterPointLevel [i].GetComponent<Button> ().interactable = i < currPointLevel;
                    characterPointLevel [i].GetComponent<Image> ().sprite = index - 1 == i ? characterPointLevel [i].GetComponent<Button> ().spriteState.pressedSprite : characterPointLevel [i].GetComponent<Button> ().spriteState.highlightedSprite;
                    characterPointLevel [i].transform.FindChild ("Lock").gameObject.SetActive (i >= currPointLevel);
                }
            }
        }

        #endregion

        #region Overlay

        public void ShowRubInstructionOverlay()
        {            
            GameObject RubOverlay = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/RubInstructionView"));
            RubOverlay.GetComponent<RubInstructionViewController>().InitView(null, false);
        }

        public void ShowRewardTable()
        {

            GameObject rewardTableOverlay = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/IntimacyLevelRewardView"));
            rewardTableOverlay.GetComponent<IntimacyLevelRewardViewController>().InitView(null, false);
        }

        private void VideoAdReward()
        {
            // Each completed rewarded video restores one touch credit. The reward value passed in
            // by Chartboost is not used.
            GalleryCore.Instance.RechargingTouchCredit (1);
        }

        public void ShowRubAdMenuOverlay()
        {
            SoundManager.instance.PlaySoundWithType (SoundType.ButtonTouch_1);

            // If no video is cached, this tap only requests one. The button is hidden either way,
            // and Update shows it again once a video is cached.
            if (Chartboost.hasRewardedVideo (CBLocation.MainMenu)) 
            {
                Chartboost.showRewardedVideo (CBLocation.MainMenu);
            }
            else 
            {
                Chartboost.cacheRewardedVideo (CBLocation.MainMenu);
            }
                
            watchAdButton.SetActive (false);

            //Send Analytics
            Dictionary<string, object> viewAdResumeRubQuotaDictionary = new Dictionary<string, object>
            {
                { "numberOfView", "View" }
            };

            Analytics.CustomEvent ("viewAdResumeRubQuota", viewAdResumeRubQuotaDictionary);
        }

        #endregion

        #region Chartboost delegate methods

        void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
            Debug.Log(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
        }
        void didDismissRewardedVideo(CBLocation location) {
            Debug.Log("didDismissRewardedVideo: " + location);
        }
        void didCloseRewardedVideo(CBLocation location) {
            Debug.Log("didCloseRewardedVideo: " + location);
        }
        void didClickRewardedVideo(CBLocation location) {
            Debug.Log("didClickRewardedVideo: " + location);
        }
        void didCacheRewardedVideo(CBLocation location) {
            Debug.Log("didCacheRewardedVideo: " + location);
        }
        /// <summary>
        /// This is the only ad callback that gives a reward. The other callbacks only log.
        /// </summary>
        void didCompleteRewardedVideo(CBLocation location, int reward)
        {
            Debug.Log(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
            VideoAdReward();
        }
        void didDisplayRewardedVideo(CBLocation location) {
            Debug.Log("didDisplayRewardedVideo: " + location);
        }
        #endregion

        /// <summary>
        /// Loads the page panel.
        /// </summary>
        /// <param name="pageName">Page name.</param>
        public override void LoadPagePanel(string pageName)
        {
            // The Chartboost handlers are removed on the way out so they no longer call into this
            // controller. Removal happens here and not in any destroy hook.
            fieldGuideManager.ShowLoadingOverlay(true, true);
            fieldGuideManager.UnloadSelectedBossCharacter();
            RemoveListener();

            Destroy (background);
            base.LoadPagePanel (pageName, false);
        }
    }
}
