/*
 * Shows the gallery as horizontal pages of boss buttons, with one pagination dot per page and a
 * touch-credit counter. Start builds the pages through LoadFieldSelectionPage and snaps to the
 * page saved in FieldGuideManager.currPage. Each frame, the isChangingField and
 * selectedCurrentField flags make Update do one of three things: read a horizontal drag that calls
 * ChangeField, slide the layout toward the chosen page in SnapToSelectedField, or pin the chosen
 * page with SelectCurrentField. Update also refreshes the credit text, the refill timer and the
 * rewarded-video button, and a completed video grants one touch credit. Listeners added in Start
 * are removed before leaving the scene or loading another panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Soomla.Store;
using ChartboostSDK;
using SmartLocalization;

namespace Alritix.AOM
{
	/// <summary>
	/// Pages and pagination dots live in two parallel lists, so index i in allFieldSelectionObj
	/// matches index i in paginationList.
	/// </summary>
	public class FieldGuideViewController : UIPageViewController
    {
	    public Text bossCharacterCount_Text;
	    public Text title;
	    public GridLayoutGroup fieldGuideLayoutGrid;
		public RectTransform fieldGuideLayoutRect;
		public RectTransform fieldGuideScrollViewRect;
	    /// <summary>
	    /// Index of the page on screen, always kept between 0 and page count minus 1 by
	    /// ChangeField.
	    /// </summary>
	    private int selectedIndex = 0;
		private Vector2 clickV2;
		private Vector2 touchV2;
		private float touchMin;
	    /// <summary>
	    /// True from a page change until the slide lands; while it is set, input is ignored and
	    /// SnapToSelectedField runs every frame.
	    /// </summary>
	    private bool isChangingField = false;
	    private bool selectedCurrentField = false;
		public bool IsChangingField {
			get {return isChangingField;}}
	    private FieldGuideManager fieldGuideManager;
		public GameObject ios_reject;
	    
		private List<FieldSelectionController> allFieldSelectionObj = new List<FieldSelectionController>();
		private List<GameObject> paginationList = new List<GameObject>();
	    
	    public Text timeText;
		public Text timeMaxText;
		public Text countText;
	    public GameObject paginationObj;
		public GameObject watchAdButton;
		protected override void Start()
        {
            base.Start();
            // cache fieldGuideManager instance
            AddListener();
			fieldGuideManager = FieldGuideManager.Instance;
			title.text = LanguageManager.Instance.GetTextValue("gallery_title");
           

			// StartCoroutine runs LoadFieldSelectionPage up to its first yield at once, so all
			// pages exist before SelectCurrentField indexes them two lines below.
			StartCoroutine(this.LoadFieldSelectionPage());
			// currPage must be a valid page index, because SelectCurrentField reads
			// allFieldSelectionObj[selectedIndex] straight away.
			selectedIndex = fieldGuideManager.currPage;
			SelectCurrentField();

			// Shows the credit as current over maximum, e.g. "3/5".
			countText.text = GalleryCore.Instance.TouchCredit + "/" + GalleryCore.Instance.MaxTouchCredit;

			// Below the maximum, the refill timer is shown and the max label is hidden. The
			// watch-ad button appears only when a rewarded video is cached for the MainMenu
			// location. At the maximum, the timer and ad button are hidden and the max label is
			// shown.
			if(GalleryCore.Instance.TouchCredit < GalleryCore.Instance.MaxTouchCredit)
			{
				if (!timeText.gameObject.activeSelf)
					timeText.gameObject.SetActive (true);
				if (timeMaxText.gameObject.activeSelf)
					timeMaxText.gameObject.SetActive (false);
				
				timeText.text = GalleryCore.Instance.RecalTouchCredit();

				if(Chartboost.hasRewardedVideo(CBLocation.MainMenu))
				{
					if (!watchAdButton.activeSelf)
						watchAdButton.SetActive (true);
				}
				else
				{
					if(watchAdButton.activeSelf)
						watchAdButton.SetActive(false);
				}

			}
			else
			{
				if (timeText.gameObject.activeSelf)
					timeText.gameObject.SetActive (false);
				if (!timeMaxText.gameObject.activeSelf)
					timeMaxText.gameObject.SetActive (true);
				if(watchAdButton.activeSelf)
					watchAdButton.SetActive(false);
				
			}
			
		}

	    protected override void Update()
	    {
			base.Update();

		    if(!isChangingField && selectedCurrentField)
            {
                // Only these platforms read input. On any other platform no drag is ever read,
                // though snapping still works.
                switch (Application.platform)
                {
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.WindowsPlayer:
					case RuntimePlatform.WindowsEditor:
					// A drag must move more than 100 pixels horizontally from its anchor before it
					// changes the page.
					touchMin = 100f;
					MouseControl();
					break;
				case RuntimePlatform.IPhonePlayer:
				case RuntimePlatform.Android:
					touchMin = 100f;
					TouchControl();
					break;
			    }
		    }
			else if(isChangingField)
				SnapToSelectedField();
		    else if(!selectedCurrentField)
				SelectCurrentField();
			// ios_reject is switched on here but never switched off in this class; once on, the
			// credit block below runs every frame.
			if (VersionCheckerManager.Instance.VersionPass && GalleryCore.Instance.OwnedGirls())
				ios_reject.SetActive(true);
			if (ios_reject.activeSelf && GalleryCore.Instance.OwnedGirls())
			{
				if (GalleryCore.Instance.TouchCredit < GalleryCore.Instance.MaxTouchCredit)
				{
					if (!timeText.gameObject.activeSelf)
						timeText.gameObject.SetActive(true);
					if (timeMaxText.gameObject.activeSelf)
						timeMaxText.gameObject.SetActive(false);

					timeText.text = GalleryCore.Instance.RecalTouchCredit();

				}
				else
				{
					if (timeText.gameObject.activeSelf)
						timeText.gameObject.SetActive(false);
					if (!timeMaxText.gameObject.activeSelf)
						timeMaxText.gameObject.SetActive(true);
				}
				// The string is compared before it is assigned, so the Text is not rewritten every
				// frame when the credit has not changed.
				if (countText.text != GalleryCore.Instance.TouchCredit + "/" + GalleryCore.Instance.MaxTouchCredit)
					countText.text = GalleryCore.Instance.TouchCredit + "/" + GalleryCore.Instance.MaxTouchCredit;
				// Here the ad button depends on both conditions at once, while Start checks video
				// availability only after the credit check.
				if (GalleryCore.Instance.TouchCredit < GalleryCore.Instance.MaxTouchCredit && Chartboost.hasRewardedVideo(CBLocation.MainMenu))
				{
					if (!watchAdButton.activeSelf)
						watchAdButton.SetActive(true);
				}
				else
				{
					if (watchAdButton.activeSelf)
						watchAdButton.SetActive(false);
				}
			}
		}



        /// <summary>
        /// A drag changes the page once it is more than touchMin from its anchor. Moving left goes
        /// forward and moving right goes back. Example: press at x=500 and drag to x=380; the delta
        /// of 120 is over 100 and x is smaller, so ChangeField(true) runs and the anchor becomes
        /// 380. Update then stops calling this until the slide ends.
        /// </summary>
        private void MouseControl()
        {
            if (Input.GetMouseButtonDown(0))
                this.clickV2 = Input.mousePosition;

            // An anchor of (0,0) counts as unset and is taken from the current pointer.
            if (this.clickV2 == new Vector2(0, 0))
                this.clickV2 = Input.mousePosition;

            if (Input.GetMouseButton(0))
            {
                var swiped = false;
                var mousePosDelta = Mathf.Abs(Input.mousePosition.x - this.clickV2.x);

				if (mousePosDelta > touchMin)
                {
                    if (Input.mousePosition.x > this.clickV2.x)
                    {
						ChangeField(false);
                        swiped = true;
                    }

                    if (Input.mousePosition.x < this.clickV2.x)
                    {
						ChangeField(true);
                        swiped = true;
                    }

                    // swiped is always true here, because a delta above 100 means the x values
                    // differ.
                    if (!swiped)
                        this.clickV2 = Input.mousePosition;
                }

                if (swiped)
                    this.clickV2 = Input.mousePosition;
            }
        }



        /// <summary>
        /// Only a single-finger touch is read. Began sets the anchor, and Moved applies the same
        /// threshold and direction rules as MouseControl.
        /// </summary>
        private void TouchControl()
        {
            if (Input.touchCount == 1)
            {
                var touch = Input.GetTouch(0);

                // An anchor of (-1,-1) counts as unset.
                if (this.touchV2 == new Vector2(-1, -1))
                    this.touchV2 = touch.position;

                switch (touch.phase)
                {
				    case TouchPhase.Began:
					    this.touchV2 = touch.position;
					    break;

                    case TouchPhase.Moved:
                        var swiped = false;
					    var touchPosDelta = Mathf.Abs(touch.position.x - this.touchV2.x);

					    if (touchPosDelta > touchMin)
                        {
                            if (touch.position.x > this.touchV2.x)
                            {
							    ChangeField(false);
                                swiped = true;
                            }

                            if (touch.position.x < this.touchV2.x)
                            {
							    ChangeField(true);
                                swiped = true;
                            }

						    if (!swiped)
                                this.touchV2 = touch.position;
                        }

                        if (swiped)
						    this.touchV2 = touch.position;
					    break;
                }
            }
        }


 
        private IEnumerator LoadFieldSelectionPage()
        {
            // One page per started group of nine bosses. For example, 20 bosses counts i=0, 9 and
            // 18, giving 3 pages; no bosses gives no pages.
            var fieldSelectionCount = 0;
            for (var i = 0; i < fieldGuideManager.bossCharacterPool.bosses.Count; i++)
            {
                if (i % 9 == 0)
                    fieldSelectionCount++;
            }
            
            for (var i = 0; i < fieldSelectionCount; i++)
            {
                var fieldSelectionObj = (GameObject)GameObject.Instantiate(Resources.Load("UI/Prefab/FieldGuide/FieldGuideSelectionObj"));
                fieldSelectionObj.name = "field_page_" + (i + 1);
                fieldSelectionObj.transform.SetParent(fieldGuideLayoutGrid.transform, false);
                fieldSelectionObj.transform.localPosition = Vector3.zero;

                var fieldSelectionController = fieldSelectionObj.GetComponent<FieldSelectionController>();
                // Init builds that page's boss buttons from the page index, so pages must be
                // created in order for the indexes to line up.
                fieldSelectionController.Init(this, i);
                allFieldSelectionObj.Add(fieldSelectionController);

                var paginationListItem = (GameObject)GameObject.Instantiate(Resources.Load("UI/Prefab/FieldGuide/PaginationObj"));
                paginationListItem.name = "page_" + (i + 1);
                paginationListItem.transform.SetParent(paginationObj.transform, false);
                paginationList.Add(paginationListItem);
            }
                
            // Centres the dots 80 units apart at y 90. With 3 dots, half starts at -1, giving x =
            // -80, 0, 80. With 4 dots, half starts at -2 and the even-count offset of 40 gives
            // -120, -40, 40, 120.
            var half = -paginationList.Count / 2;
            
            for (var i = 0; i < paginationList.Count; i++)
            {
                paginationList[i].transform.localPosition = new Vector3((half * 80) + (paginationList.Count % 2 == 0 ? 40 : 0), 90, 0);
                half++;
            }
            ResizeFieldLayoutRect();
            // The half-second wait runs before ShowLoadingOverlay(false, false) is called.
            yield return new WaitForSeconds(0.5f);
            fieldGuideManager.ShowLoadingOverlay(false, false);
        }




        /// <summary>
        /// Sizes the layout to n cells plus n-1 gaps, never narrower than the scroll view, and one
        /// cell high. Example: 3 pages with 600-wide cells and 20 spacing give 1840.
        /// </summary>
        private void ResizeFieldLayoutRect()
        {
			var layoutRectWidth = (fieldGuideLayoutGrid.transform.childCount * fieldGuideLayoutGrid.cellSize.x) + ((fieldGuideLayoutGrid.transform.childCount - 1) * fieldGuideLayoutGrid.spacing.x);
			var layoutRectHeight = fieldGuideLayoutGrid.cellSize.y;
            if (fieldGuideScrollViewRect.sizeDelta.x > layoutRectWidth)
                layoutRectWidth = fieldGuideScrollViewRect.sizeDelta.x;

			fieldGuideLayoutRect.sizeDelta = new Vector2(layoutRectWidth ,layoutRectHeight);
			// This x offset is overwritten by SelectCurrentField during Start.
			fieldGuideLayoutRect.transform.localPosition = new Vector3 (fieldGuideLayoutRect.sizeDelta.x/fieldGuideLayoutGrid.transform.childCount, fieldGuideLayoutRect.transform.localPosition.y , fieldGuideLayoutRect.transform.localPosition.z);
        }




		/// <summary>
		/// Clamps the index at both ends, yet always sets isChangingField, so a swipe past the
		/// first or last page still runs a snap back to the same page. Every button is disabled
		/// during the slide. Storing currPage lets the next Start reopen this page.
		/// </summary>
		public void ChangeField(bool forward)
        {
			isChangingField = true;
			allFieldSelectionObj[selectedIndex].transform.localPosition = new Vector3(allFieldSelectionObj[selectedIndex].transform.localPosition.x, allFieldSelectionObj[selectedIndex].transform.localPosition.y, 0);

            for (var i = 0; i < allFieldSelectionObj.Count; i++)
				allFieldSelectionObj[i].ActiveAllButton(false);

			if (forward)
            {
                if (selectedIndex < allFieldSelectionObj.Count - 1)
                    selectedIndex++;
            }
            else
            {
                if (selectedIndex > 0) 
                    selectedIndex--;
            }


			fieldGuideManager.currPage = selectedIndex;
		}



		/// <summary>
		/// The target x is the negative of the chosen page's local x, and the layout moves 2000
		/// units per second toward it until it is within 100. Example: a page at x=1240 gives
		/// target -1240; a layout at -600 is above -1140, so it moves left. Inside that band,
		/// SelectCurrentField snaps it exactly.
		/// </summary>
		private void SnapToSelectedField()
        {
			if (!allFieldSelectionObj[selectedIndex].characterContainer.activeInHierarchy)
				allFieldSelectionObj[selectedIndex].characterContainer.SetActive(true);
			// While moving right, the container of the page at selectedIndex+1 is shown; the other
			// branch shows selectedIndex-1. This keeps the neighbouring page visible during the
			// slide.
			if (fieldGuideLayoutRect.transform.localPosition.x < -1 * allFieldSelectionObj[selectedIndex].transform.localPosition.x - 100f)
            {
				if (!allFieldSelectionObj[selectedIndex + 1].characterContainer.activeInHierarchy)
					allFieldSelectionObj[selectedIndex + 1].characterContainer.SetActive(true);
				fieldGuideLayoutRect.transform.Translate(2000f * Time.deltaTime, 0, 0);
            }
            else if (fieldGuideLayoutRect.transform.localPosition.x > -1 * allFieldSelectionObj[selectedIndex].transform.localPosition.x + 100f)
            {
				if (!allFieldSelectionObj[selectedIndex - 1].characterContainer.activeInHierarchy)
					allFieldSelectionObj[selectedIndex - 1].characterContainer.SetActive(true);
				fieldGuideLayoutRect.transform.Translate(-2000f * Time.deltaTime, 0, 0);
            }
            else
            {
                if (isChangingField)
                {
                    isChangingField = false;
                    SelectCurrentField();
                }
            }
        }



		/// <summary>
		/// Pins the layout exactly on the chosen page and lights only its dot, the first child of
		/// each dot object. Only this page's characters are shown and only its buttons are enabled.
		/// Setting selectedCurrentField lets Update read input again.
		/// </summary>
		private void SelectCurrentField()
		{
			fieldGuideLayoutRect.transform.localPosition = new Vector3(-1 * allFieldSelectionObj[selectedIndex].transform.localPosition.x,0,0);
            allFieldSelectionObj[selectedIndex].transform.localPosition = new Vector3(allFieldSelectionObj[selectedIndex].transform.localPosition.x, allFieldSelectionObj[selectedIndex].transform.localPosition.y, 0);

			
			for (var i = 0; i < paginationList.Count; i++)
            {
                if (paginationList[i].transform.GetChild(0).gameObject.activeSelf)
                    paginationList[i].transform.GetChild(0).gameObject.SetActive(false);
            }
            paginationList[selectedIndex].transform.GetChild(0).gameObject.SetActive(true);

			// activate current field and deactivate the others
            for (var i = 0; i < allFieldSelectionObj.Count; i++)
            {
				allFieldSelectionObj[i].characterContainer.SetActive(i == selectedIndex);
				allFieldSelectionObj[i].ActiveAllButton(i == selectedIndex);
            }

			selectedCurrentField = true;
		}



        public void BackToBattleScene()
        {
		    // The events are static, so without removal they would keep calling into this object
		    // after it is gone.
		    RemoveListener();
		    fieldGuideManager.LoadBattleScene();
	    }



	    public override void LoadPagePanel(string pageName)
        {
		    RemoveListener();
		    fieldGuideManager.ShowLoadingOverlay (true, true);
		    // The overlay is shown before the base class loads the panel; the meaning of the false
		    // argument is defined by the base class.
		    base.LoadPagePanel(pageName, false);
	    }

	    private void AddListener()
	    {
			EventManager.OnGalleryUpdate += UpdateGalleryCell;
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
			EventManager.OnGalleryUpdate -= UpdateGalleryCell;
			Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
			Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
			Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
			Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
			Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
			Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
			Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
	    }


	    /// <summary>
	    /// Reacts to a gallery update carrying an item id. All buttons are first flattened in page
	    /// order, so button i belongs to boss i. Each key id unlocks a fixed range of boss indexes:
	    /// AnotherWorld 10–12, School 13–17, Forest 18–20 and Summer 21–23.
	    /// </summary>
	    private void UpdateGalleryCell(string id)
	    {
		    var allCharacterSelectionObj = new List<GameObject>();
		    for (var i = 0; i < allFieldSelectionObj.Count; i++)
            {
                for (var j = 0; j < allFieldSelectionObj[i].characterSelectionList.Count; j++)
                    allCharacterSelectionObj.Add(allFieldSelectionObj[i].characterSelectionList[j]);
            }
		    
			var bossPool = FieldGuideManager.Instance.bossCharacterPool;
            // The loop bound is <=, so i reaches allCharacterSelectionObj.Count. Only indexes 10 to
            // 23 can set clearBoss, so bossPool.bosses and allCharacterSelectionObj must hold at
            // least 24 entries when a key matching one of those ranges arrives.
            for (var i = 0; i <= allCharacterSelectionObj.Count; i++)
            {
                var clearBoss = false;

			    if (i == 10 || i == 11 || i == 12) {
				    if (string.Equals (AOMAssets.AnotherWorldKeyGIVG.ItemId, id)) {
					    clearBoss = true;	
				    }
			    }

			    if(i == 13 || i == 14 || i == 15 || i == 16 || i == 17) {
                    if (string.Equals (AOMAssets.SchoolKeyGIVG.ItemId, id)) {
                        clearBoss = true;
                    }
			    }

			    if(i == 18 || i == 19 || i == 20) {
				    if (string.Equals (AOMAssets.ForestKeyGIVG.ItemId, id)) {
					    clearBoss = true;
				    }
			    }

			    if(i == 21 || i == 22 || i == 23) {
				    if (string.Equals (AOMAssets.SummerKeyGIVG.ItemId, id)) {
					    clearBoss = true;
				    }
			    }

                if (clearBoss) {
				    
					// Stores the new break levels on the boss and in PlayerPrefs as three
					// comma-separated values under a zero-padded key. For example, i=10 writes
					// "Boss_011".
					var breakLevel = bossPool.AddBreakLevels(i + 1);
					bossPool.bosses[i].breakLevel = breakLevel;
					PlayerPrefs.SetString("Boss_" + (i + 1).ToString("000"), breakLevel[0] + "," + breakLevel[1] + "," + breakLevel[2]);
			       
                    if (allCharacterSelectionObj[i] != null)
                    {
						// If the current stage is past the first break level, the girl is marked
						// Killed. The status check means ReachedBreakLevel rises only once per
						// girl.
						if (EnemyCore.Instance.Stage > bossPool.bosses[i].breakLevel[0])
						{
                            var girl = GalleryCore.Instance.GetGirlWithID((i + 1).ToString("000"));
							if(girl != null)
							{
                                if(girl.Status != MonsterGirlStatus.Killed) {
								    girl.Status = MonsterGirlStatus.Killed;
								    girl.ReachedBreakLevel++;
                                }
							}
                        }
                    }
					// Tells button i to refresh whenever its boss was updated, whether or not the
					// girl's status changed.
					EventManager.CallGalleryCharacterButtonUpdate(i);
                }
            }
		}



		void VideoAdReward()
		{
			GalleryCore.Instance.RechargingTouchCredit (1);
		}
		
		/// <summary>
		/// Plays the rewarded video if one is cached, or else asks for one to be cached. The button
		/// is hidden either way; Update shows it again only while ios_reject is active. The
		/// analytics event is sent on every press.
		/// </summary>
		public void ShowRubAdMenuOverlay()
		{
			SoundManager.instance.PlaySoundWithType (SoundType.ButtonTouch_1);
			if(Chartboost.hasRewardedVideo(CBLocation.MainMenu))
				Chartboost.showRewardedVideo(CBLocation.MainMenu);
			else
				Chartboost.cacheRewardedVideo(CBLocation.MainMenu);
			
			watchAdButton.SetActive(false);
			UnityEngine.Analytics.Analytics.CustomEvent ("viewAdResumeRubQuota", new Dictionary<string, object>
			               {{ "numberOfView", "View" }});
		}
		
		/// <summary>
		/// Each callback only logs, except didCompleteRewardedVideo, which also grants the credit.
		/// </summary>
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
		
		void didCompleteRewardedVideo(CBLocation location, int reward) {
			Debug.Log(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
			// Every completed video adds one touch credit; the reward value passed in is only
			// logged.
			VideoAdReward ();
		}
		
		void didDisplayRewardedVideo(CBLocation location) {
			Debug.Log("didDisplayRewardedVideo: " + location);
		}
	}
}
