/*
 * Shows a purchase overlay for one item id that can be paid either in gems or with real money.
 * Awake moves the overlay under the shared overlay container and caches the diamond sprite sheet
 * together with a matching array of sprite names. OpenKeyShop then fills the icon, texts and
 * prices for that id. It activates the overlay only when both a gem-priced item and a money-priced
 * good match the id. While the overlay is open, diamond balance events refresh the gem line and
 * the gem button's look, and a gallery close event tears the overlay down through CloseShop, which
 * unsubscribes both events before destroying the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;
using SmartLocalization;

namespace Alritix.AOM
{
    public class BuyItemOverlayController : MonoBehaviour
    {
        #region PropertyDeclarations

        /// <summary>
        /// Guards Awake so the event subscriptions and the sprite cache are set up at most once per
        /// instance.
        /// </summary>
        private bool init = false;

        // Item
        public Image icon;
        public Text name;
        public Text desc;
        public Text priceGems;
        public Text priceMoney;
        public Text currentGems;
        public Button btnGem;

        private GameItemVG gameItem;
        private VirtualGood virtualGood;
        private GameObject overlayContainerParent;
        private Sprite[] thumbnailIcon;
        /// <summary>
        /// thumbnailIconName[i] holds the name of thumbnailIcon[i], so the two arrays are always
        /// indexed together.
        /// </summary>
        private string[] thumbnailIconName;

        #endregion

        #region  Init

        private void Awake()
        {
            if(!this.init){
                this.AddListener();
                
                // Set overlay parent
                this.overlayContainerParent = GameObject.Find("Overlay_Container_Group");
                if(this.overlayContainerParent != null){
                    this.transform.SetParent(this.overlayContainerParent.transform, false);
                }

                // Loads every sub-sprite of the sheet; the name array built next lets OpenKeyShop
                // find the sprite whose name equals an item id.
                this.thumbnailIcon = Resources.LoadAll<Sprite>("Sprites/table_ui_diamond/table_ui_diamond");
                this.thumbnailIconName = new string[this.thumbnailIcon.Length];
                for(int i = 0; i < this.thumbnailIconName.Length; ++i){
                    this.thumbnailIconName[i] = this.thumbnailIcon[i].name;
                }

                this.init = true;
            }
        }

        /// <summary>
        /// These subscriptions on the static events are undone by RemoveListener, which CloseShop
        /// calls before destroying the object, so the events stop calling a destroyed overlay.
        /// </summary>
        private void AddListener(){
            EventManager.OnDiamondBalanceUpdated += RefreshGems;
            EventManager.OnGalleryCloseOverlay += this.CloseThisPanel;
        }

        private void RemoveListener(){
            EventManager.OnDiamondBalanceUpdated -= RefreshGems;
            EventManager.OnGalleryCloseOverlay -= this.CloseThisPanel;
        }

        #endregion

        #region  Public

        /// <summary>
        /// The current-gems text is a localized format string with the balance as its first
        /// argument. The gem button's Image takes the Button's highlighted sprite when one unit is
        /// affordable and its pressed sprite otherwise, so the button shows affordability. The
        /// button is left unchanged until OpenKeyShop has found gameItem.
        /// </summary>
        private void RefreshGems(){
            this.currentGems.text = string.Format(
                LanguageManager.Instance.GetTextValue("gallery_shop_current_gems"), 
                AOMStoreInventory.GetDiamondBalance().ToString()
            );

            if(this.gameItem != null){
                if(this.gameItem.CanAffordOne()){
                    this.btnGem.GetComponent<Image>().sprite = this.btnGem.GetComponent<Button>().spriteState.highlightedSprite;
                }else{
                    this.btnGem.GetComponent<Image>().sprite = this.btnGem.GetComponent<Button>().spriteState.pressedSprite;
                }
            }
        }

        /// <summary>
        /// Load Shop
        /// </summary>
        public void OpenKeyShop(string id){
            // The icon is the sprite whose name equals the id, and the localized keys are the id
            // plus "_name" or "_desc".
            this.icon.sprite = this.thumbnailIcon[Array.IndexOf(this.thumbnailIconName, id)];
            this.name.text = LanguageManager.Instance.GetTextValue(id + "_name");
            this.desc.text = LanguageManager.Instance.GetTextValue(id + "_desc");
            // If several entries share the id, the last match wins; RefreshGems runs here so the
            // gem button reflects this item right away.
            foreach(var _gameItem in AOMAssets.GameItemVGs){
                if(_gameItem.ItemId == id){
                    this.gameItem = _gameItem;
                    this.priceGems.text = this.gameItem.Price.ToString();
                    this.RefreshGems();
                }
            }
            foreach(var _virtualGood in AOMAssets.NonConsumableItems){
                if(_virtualGood.ItemId == id){
                    this.virtualGood = _virtualGood;
                    this.priceMoney.text = AOMAssets.ProductMarketPriceAndCurrency(id);
                }
            }

            // The overlay is activated only when both prices are known; otherwise the log shows
            // which lookup failed.
            if(this.gameItem != null && this.virtualGood != null){
                this.gameObject.SetActive(true);
            }else{
                Debug.LogError("id: " + id + " - gameItem: " + (this.gameItem != null) + " - virtualGood: " + (this.virtualGood != null));
            }
        }

        /// <summary>
        /// Unsubscribes first; the deactivation hides the overlay in the same frame, since Destroy
        /// takes effect only at the end of the frame.
        /// </summary>
        public void CloseShop(){
            this.RemoveListener();
            this.gameObject.SetActive(false);
            GameObject.Destroy(this.gameObject);
        }

        public void CostGems(){
            if(this.gameItem != null){
                // On success it notifies the gallery with the item id, shows the result view for
                // that item, and closes. If gems are short, the gem shop menu opens on top and
                // this overlay stays open.
                if(this.gameItem.CanAffordOne()){
                    this.gameItem.BuyOne();
                    EventManager.CallGalleryUpdate(this.gameItem.ItemId);
                    GameObject _resultView = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/MoetifactGachaResultMenuView"));
                    _resultView.GetComponent<MoetifactGachaResultViewController>().SetMoetifactItemId(this.gameItem.ItemId);
                    _resultView.GetComponent<MoetifactGachaResultViewController>().InitView(null, false);
                    this.CloseShop();
                }else{
                    this.OpenShopMenu();
                }
            }
        }

        public void CostMoney(){
            if(this.virtualGood != null){
                try{
                    // The overlay closes only if BuyItem returns without throwing; an exception is
                    // logged and leaves the overlay open.
                    StoreInventory.BuyItem(this.virtualGood.ItemId);
                    this.CloseShop();
                }catch(Exception e){
                    Debug.LogError("BuyItem " + this.virtualGood.ItemId + ": " + e.Message);
                }
            }
        }

        /// <summary>
        /// The shop menu goes under the same container as this overlay when Awake found it, keeping
        /// it in the overlay layer.
        /// </summary>
        private void OpenShopMenu(){
            GameObject _shopOverlay = (GameObject)Instantiate(Resources.Load("UI/Prefab/ShopOverlay/ShopMenu"));
            if(this.overlayContainerParent != null){
                _shopOverlay.transform.SetParent(this.overlayContainerParent.transform, false);
            }
        }

        private void CloseThisPanel(){
            this.CloseShop();
        }

        #endregion
    }
}
