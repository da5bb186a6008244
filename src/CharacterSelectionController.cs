/*
 * Drives one gallery button for the boss at a fixed index: its thumbnail, its name or unlock hint,
 * its key-lock button, its "new" marker and its tutorial hooks. InitButton stores the index and
 * the page controller and draws the button at once. Afterwards, each character button update event
 * carries an index, and only the button holding that index redraws. A boss counts as unlocked when
 * it has been killed or the current stage has passed its first break level; locked bosses show a
 * level hint, a placeholder text or a key lock. Clicking opens the detail page only for killed
 * bosses, and the key-lock button opens the purchase overlay through FieldGuideManager.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;
using SmartLocalization;

namespace Alritix.AOM
{
    public class CharacterSelectionController : MonoBehaviour
    {
        #region PropertyDeclarations

        public Image thm;
        public Text thmName;
        public GameObject new_Symbol;
        public GameObject tutorialNotify_Symbol;
        public GameObject btnKeyLock;
        public Image keyLockIcon;

        /// <summary>
        /// Index into bossCharacterPool.bosses and GalleryCore.Girls; ids at or past the pool count
        /// are drawn as coming-soon slots.
        /// </summary>
        private int id;
        private UIPageViewController containerViewController;
        
        #endregion

        #region MonoBehaviour

        /// <summary>
        /// Subscribed here and removed in OnDestroy, so the static event does not reach destroyed
        /// buttons.
        /// </summary>
        void Start(){
            EventManager.OnGalleryCharacterButtonUpdate += this.UpdateButton;
        }

        void OnDestroy(){
            EventManager.OnGalleryCharacterButtonUpdate -= this.UpdateButton;
        }

        #endregion

        #region  Init

        /// <summary>
        /// Init method
        /// </summary>
        /// <param name="id">Index of the field name</param>
        /// <param name="containerViewController">Root view of the field page</param>
        public void InitButton(int id, UIPageViewController containerViewController){
            this.id = id;
            this.containerViewController = containerViewController;
            // Draws now rather than waiting for the next update event for this index.
            this.UpdateButton(id);
        }

        #endregion

        #region  Character Selection

        /// <summary>
        /// Character Selection method
        /// </summary>
        public void SelectCharacter(){
        	// Only killed bosses open, so a boss unlocked just by stage is drawn as unlocked but
        	// ignores clicks. The && stops before GalleryCore.Girls is read for ids past the pool.
        	if(id < FieldGuideManager.Instance.bossCharacterPool.bosses.Count
                && GalleryCore.Girls[id].Status == MonsterGirlStatus.Killed){
                SoundManager.instance.PlaySoundWithType(SoundType.SelectGirl_1);
                // The page switch waits for the load callback, so the detail view opens with the
                // boss already spawned.
                FieldGuideManager.Instance.LoadBossCharacter(id, () => {
                    // Load Detail View
                    containerViewController.LoadPagePanel("CharacterView");
		    	});
                // Selecting a boss advances the boss gallery tutorial while that tutorial is not
                // yet completed.
                if(!TutorialManager.Instance.CheckTutorialCompletedById(TutorialManager.TutorialType.BOSSGALLERAY)){
                    TutorialManager.Instance.UpdateTutorialProgress((int)TutorialManager.TutorialType.BOSSGALLERAY);
                }
            }
        }

        #endregion

        public void OpenKeyShop(string id){
            // Clicks are ignored while the field guide view is switching fields.
            if(!this.containerViewController.gameObject.GetComponent<FieldGuideViewController>().IsChangingField){
                FieldGuideManager.Instance.OpenShopOverlay(id);
            }
        }

        #region  Update Button

        private void UpdateButton(int id){
            EnemyPool bcp = FieldGuideManager.Instance.bossCharacterPool;
            // Events for other indices are ignored, so one broadcast redraws one button.
            if(this.id == id){
                bool _isBossAvailable = (id < FieldGuideManager.Instance.bossCharacterPool.bosses.Count);
                // Check boss is actual unlocked
                bool _isBossUnlock = _isBossAvailable &&
                    (
                        GalleryCore.Girls[id].Status == MonsterGirlStatus.Killed ||
                        (EnemyCore.Instance.Stage > bcp.bosses[id].breakLevel[0] && bcp.bosses[id].breakLevel[0] > 0)
                    );

                // Update Thumbnail
                if(_isBossAvailable){
                    // Names use the one-based number padded to three digits: id 4 gives
                    // "mo_005_thm_unloc" when unlocked and "mo_005_thm_loc" when locked.
                    AssetBundleLoader.Instance.LoadImageAsset(global::AOMAssetBundlesConstant.MoetanBundleNameById( id + 1 ), (_isBossUnlock? ("mo_" + (id + 1).ToString("000") + "_thm_unloc"): ("mo_" + (id + 1).ToString("000") + "_thm_loc")), this.thm);
                }else{
                    this.thm.sprite = Resources.Load<Sprite>("Monster/Texture/thm-coming");
                }

                // Update Textual info
                if(_isBossAvailable){
                    if(_isBossUnlock){
                        // The name key is built from the GameObject's name, not from the id.
                        this.thmName.text = LanguageManager.Instance.GetTextValue(this.gameObject.name + "_name");
                        this.btnKeyLock.SetActive(false);

                        if(!TutorialManager.Instance.CheckTutorialCompletedById(TutorialManager.TutorialType.BOSSGALLERAY)){
                            // One receiver per button, kept over refreshes, so the step is triggered once.
                            TutorialReceiver receiver = this.gameObject.GetComponent<TutorialReceiver>();
                            if(receiver == null){
                                receiver = this.gameObject.AddComponent<TutorialReceiver>();
                            }
                            receiver.TutorialEventSetup((int)TutorialManager.TutorialType.BOSSGALLERAY);
                            if(!receiver.isTriggered){
                                TutorialManager.Instance.TriggerTutorial((int)TutorialManager.TutorialType.BOSSGALLERAY);                                
                            }
                        }

                    }else{
                        // The key button is hidden first, and only the key-gated branches below
                        // turn it back on; the listener of an earlier refresh goes too, so one click
                        // opens one shop.
                        this.btnKeyLock.SetActive(false);
                        this.btnKeyLock.GetComponent<Button>().onClick.RemoveAllListeners();
                        // breakLevel[0] picks the hint: 0 shows a placeholder text, -1 marks a
                        // key-gated boss with no text, and any other value is passed into the
                        // unlock hint as the required level, e.g. 25 gives gallery_unlockState
                        // formatted with 25.
                        if(bcp.bosses[id].breakLevel[0] == 0){
                            thmName.text = LanguageManager.Instance.GetTextValue("gallery_unlockState_temp");
                        }else if(bcp.bosses[id].breakLevel[0] == -1){
                            thmName.text = string.Empty;

                            // Update Key Lock UI
                            if(id == 10 || id == 11 || id == 12){
                                this.keyLockIcon.sprite = Resources.Load<Sprite>("Sprites/Gallery/gallery_fieldGuideView/moetan-lock-btn-1");
                                this.btnKeyLock.SetActive(AOMAssets.AnotherWorldKeyGIVG.GetBalance() == 0);
                                // activeInHierarchy is also false when a parent is inactive, and
                                // in that case no listener is added.
                                if(this.btnKeyLock.activeInHierarchy){
                                    this.btnKeyLock.GetComponent<Button>().onClick.AddListener(() => this.OpenKeyShop(AOMAssets.AnotherWorldKeyGIVG.ItemId) );
                                }
                            }
                            if(id == 13 || id == 14 || id == 15 || id == 16 || id == 17){
                                this.keyLockIcon.sprite = Resources.Load<Sprite>("Sprites/Gallery/gallery_fieldGuideView/moetan-lock-btn-2");
                                this.btnKeyLock.SetActive(AOMAssets.SchoolKeyGIVG.GetBalance() == 0);
                                if(this.btnKeyLock.activeInHierarchy){
                                    this.btnKeyLock.GetComponent<Button>().onClick.AddListener(() => this.OpenKeyShop(AOMAssets.SchoolKeyGIVG.ItemId) );
                                }
                            }
                            if(id == 18 || id == 19 || id == 20){
                                this.keyLockIcon.sprite = Resources.Load<Sprite>("Sprites/Gallery/gallery_fieldGuideView/moetan-lock-btn-3");
                                this.btnKeyLock.SetActive(AOMAssets.ForestKeyGIVG.GetBalance() == 0);
                                if(this.btnKeyLock.activeInHierarchy){
                                    this.btnKeyLock.GetComponent<Button>().onClick.AddListener(() => this.OpenKeyShop(AOMAssets.ForestKeyGIVG.ItemId) );
                                }
                            }
                            if(id == 21 || id == 22 || id == 23){
                                this.keyLockIcon.sprite = Resources.Load<Sprite>("Sprites/Gallery/gallery_fieldGuideView/moetan-lock-btn-4");
                                this.btnKeyLock.SetActive(AOMAssets.SummerKeyGIVG.GetBalance() == 0);
                                if(this.btnKeyLock.activeInHierarchy){
                                    this.btnKeyLock.GetComponent<Button>().onClick.AddListener(() => this.OpenKeyShop(AOMAssets.SummerKeyGIVG.ItemId) );
                                }
                            }
                        }else{
                            thmName.text = string.Format(LanguageManager.Instance.GetTextValue("gallery_unlockState"), bcp.bosses[id].breakLevel[0]);
                        }
                    }

                    // Update 'New' Symbol
                    this.new_Symbol.SetActive(GalleryCore.Girls[id].CheckNewGallery());
                }else{
                    // Slots past the pool show no text, no marker and no key button.
                    thmName.text = string.Empty;
                    this.new_Symbol.SetActive(false);
                    this.btnKeyLock.SetActive(false);
                }

                // Update 'Tutoiial' Symbol
                if(this.gameObject.GetComponent<TutorialReceiver>() == null){
                    this.tutorialNotify_Symbol.SetActive(false);
                }
            }
        }

        #endregion
    }
}
