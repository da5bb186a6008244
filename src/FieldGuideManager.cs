/*
 * Runs the field guide scene through a static Instance. Awake wires the scene's music into
 * SoundManager, applies saved break levels for the later bosses from PlayerPrefs, fills the
 * diamond and relic value tables and shows the loading overlay. Start sets the language from the
 * saved choice or from the system language, then instantiates the field guide view. Boss buttons
 * call LoadBossCharacter and UnloadSelectedBossCharacter, which share currentSelectedBossIndex and
 * bossCharacter, and Escape or Home returns to the main scene only while no boss is held.
 */
using UnityEngine;
using Soomla.Store;
using System.Collections;
using SmartLocalization;
using ChartboostSDK;

namespace Alritix.AOM
{
    public class FieldGuideManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake with no duplicate check, so Instance is the most recently awakened manager
        /// and is null before any Awake.
        /// </summary>
        private static FieldGuideManager _instance;
        public int currentSelectedBossIndex;
        public Enemy bossCharacter;
        public EnemyPool bossCharacterPool;
        public GameObject loadingOverlay_Group;
        public GameObject bgm;

        public int[,] diamondVal;
        public int[,] relicVal;
        public int currPage;

        public static FieldGuideManager Instance{
            get
            {
                return _instance;
            }
        }

        #region  Init

        private void Awake()
        {
            _instance = this;
            SoundManager.instance.bgm = bgm.GetComponent<AudioSource>();
            SoundManager.instance.FixBGM();
            
            // Update Special Boss Kill status
            for(int i = 11; i <= bossCharacterPool.bosses.Count; i++){
                string _pp = PlayerPrefs.GetString("Boss_"+i.ToString("000"), string.Empty);
                if(_pp != string.Empty){
                    string[] _ppInfo = _pp.Split(',');
                    bossCharacterPool.bosses[i - 1].breakLevel[0] = int.Parse(_ppInfo[0]);
                    bossCharacterPool.bosses[i - 1].breakLevel[1] = int.Parse(_ppInfo[1]);
                    bossCharacterPool.bosses[i - 1].breakLevel[2] = int.Parse(_ppInfo[2]);
                }
            }

            diamondVal = new int[2, 4] { { 10, 50, 75, 110 }, { 15, 75, 120, 180 } };

            relicVal = new int[2,4] {{1, 5, 25, 50}, {5, 20, 40, 100}} ;

            // Init Loading Overlay
            this.ShowLoadingOverlay(true);

            // Cache first but no show rewarded video
            Chartboost.cacheRewardedVideo(CBLocation.MainMenu);
        }

        private void Start()
        {
            // A saved language wins; otherwise both Chinese variants map to zh-cht, Japanese and
            // Korean map to their codes, and anything else maps to English. The language event
            // fires in both branches so listeners redraw.
            string key_language = PlayerPrefs.GetString(LanguageMenuViewController.Language_PP_KEY, string.Empty);
            if(key_language != string.Empty){
                LanguageManager.Instance.ChangeLanguage(key_language);
                EventManager.ChangeLanguage();                
            }
            else{
                if(Application.systemLanguage == SystemLanguage.ChineseTraditional || Application.systemLanguage == SystemLanguage.ChineseSimplified)
                    LanguageManager.Instance.ChangeLanguage("zh-cht");
                else if(Application.systemLanguage == SystemLanguage.Japanese)
                    LanguageManager.Instance.ChangeLanguage("ja");
                else if(Application.systemLanguage == SystemLanguage.Korean)
                    LanguageManager.Instance.ChangeLanguage("ko");
                else 
                    LanguageManager.Instance.ChangeLanguage("en");       
                EventManager.ChangeLanguage();    
            }

            // The view is built only after the language is set.
            StartCoroutine(this.LoadFieldGuideView());
        }

        #endregion

        #region  Update

        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
            {
                // bossCharacter is null until a load completes and again after
                // UnloadSelectedBossCharacter, so the key is ignored while a boss is held.
                if(bossCharacter == null){
                    this.LoadBattleScene();
                }
            }
        }

        private void OnDestroy()
        {
            // Drops the reference to this scene's AudioSource, then frees assets the scene no
            // longer uses.
            SoundManager.instance.bgm = null;
            Resources.UnloadUnusedAssets();
            System.GC.Collect(0);
        }

        #endregion

        #region  Upon Start

        private IEnumerator LoadFieldGuideView(){
            Instantiate(Resources.Load("UI/Prefab/FieldGuide/FieldGuideView"));    // Load Tableview              
            yield return null; // Renders the TableView with the first Moetan loaded
        }

        #endregion

        /// <summary>
        /// Loads a boss character based on index and removes the old one.
        /// </summary>
        /// <param name="index">index of the boss.</param>
        public void LoadBossCharacter(int index, System.Action successCallback){
            // The index is stored before loading starts, so UnloadSelectedBossCharacter targets
            // the latest selection even while it is still loading.
            currentSelectedBossIndex = index;
            // bossId can differ from the index; the loaded object is looked up by the index this
            // call loaded, so a later selection before loading finishes spawns its own boss.
            this.bossCharacterPool.LoadMoetanById(this.bossCharacterPool.bosses[index].bossId, true, () => {
                // The Enemy is cached so Update and UnloadSelectedBossCharacter see that a boss is
                // held; successCallback runs after the spawn animation starts.
                this.bossCharacter = (Enemy)this.bossCharacterPool.GetBossCharacterByIndex(index).GetComponent(typeof(Enemy));
                this.bossCharacter.SpawnAnimation();
                successCallback.Invoke();
            });
        }

        /// <summary>
        /// Unload the selected boss character.
        /// </summary>
        public void UnloadSelectedBossCharacter() {
            // Clearing bossCharacter re-enables the Escape and Home keys in Update.
            bossCharacter = null;
            this.bossCharacterPool.RemoveBossByIndex(currentSelectedBossIndex);
        }

        #region  Misc

        /// <summary>
        /// Loads the battle scene.
        /// </summary>
        public void LoadBattleScene() {
            // New tips are picked so the overlay shows them while the scene loads.
            ShowLoadingOverlay(true, true);
            Application.LoadLevel ("MainScene");            
        }

        public void ShowLoadingOverlay(bool active, bool isChangeTips = false){
            if(isChangeTips){
                this.loadingOverlay_Group.GetComponent<TipsManager>().ChangeTips(-1);                
            }
            loadingOverlay_Group.SetActive(active);            
        }

        public void OpenShopOverlay(string id){
            // The overlay's controller fills the overlay from the id and activates it only when
            // both of its prices are found.
            GameObject _buyItemOverlay = (GameObject)Instantiate(Resources.Load("UI/Prefab/FieldGuide/BuyItemOverlay"));
            _buyItemOverlay.GetComponent<BuyItemOverlayController>().OpenKeyShop(id);
        }

        #endregion
    }
}
