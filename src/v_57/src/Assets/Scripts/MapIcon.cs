/*
 * Shows a popup that offers a weapon to try in battle or, once the weapon is owned, a
 * special-operation mission with it. Open creates the window and Awake binds its child widgets.
 * Init must then be given the weapon id, a description and the action for the battle button.
 * Update hides the description while the item image reports an error.
 */
using System;
using UnityEngine;
using Zenmetor.Localization;

public class TrialWeaponPopup : NUIPopup {
   private UIMainButton _button;
   private UISimpleButton _closeButton;
   private ShopItemImage _shopItemImage;
   private Action _onButtonAction;
   private UILabel _title;
   private UILabel _text;
   private UITexture _girlImage;

   public static TrialWeaponPopup Open() {
      return NUIWindow.Open<TrialWeaponPopup>();
   }

   void Awake() {
      closeOnTapOutsideOfWindow = true;

      GetComponent(out _button, "All/Button");
      GetComponent(out _closeButton, "All/CloseButton");
      GetComponent(out _shopItemImage, "All/ShopItemImage");
      GetComponent(out _title, "All/Title");
      GetComponent(out _text, "All/Text");
      GetComponent(out _girlImage, "All/GirlImage");
   }

   public void Init(string weaponId, string desc, Action onButtonAction) {
      _onButtonAction = onButtonAction;

      _shopItemImage.Init(MainSingleton.ShopData.FindWeaponItemByGameId(weaponId), false, false, false);
      // If no shop item matches the weapon id, Init stops here and leaves the texts, the button
      // handlers and the image scale unset.
      if (_shopItemImage.weaponShopItem == null) {
         return;
      }
      var weaponData = _shopItemImage.weaponShopItem.GetWeaponData();
      // Grounded weapons stay upright; every other type is tilted 300 degrees about Z.
      _shopItemImage.itemImage.transform.localRotation = WeaponManager.IsGroundedWeapon(weaponData.Type) ? Quaternion.identity : Quaternion.Euler(0f, 0f, 300f);

      bool areItemsDownloading = !weaponData.ArePacksReady();
      _button.SetStyle(areItemsDownloading ? UIMainButton.Style.Downloading : UIMainButton.Style.BattlePositive);
      _button.SetText(Strings.GetString("Battle"));
      if (areItemsDownloading) {
         _shopItemImage.onDownloadingComplete = () => {
            _button.SetStyle(UIMainButton.Style.Positive);
         };
      }

      _title.text = string.Format(weaponData.Purchased ? Strings.GetString("Special operation mission!") : Strings.GetString("Try this new [FFBA2A]{0}[FFFFFF]!"), weaponData.Name);
      _text.text = weaponData.Purchased ? Strings.GetString("Time to put your spec op weapon into action!") : desc;

      // While the weapon's packs are still downloading, a click does nothing. After
      // onDownloadingComplete changes the style, a click runs the action and closes the popup.
      _button.onClick = () => {
         if (_button.GetCurrentStyle() != UIMainButton.Style.Downloading) {
            _onButtonAction();
            Close();
         }
      };
      _closeButton.onClick = () => {
         Close();
         MapFlowScript.GoToView(MapFlowScript.TypeView.Map);
      };

      // snap to screen coordinates
      var localPos = _girlImage.transform.localPosition;
      // Scales the image so half its texture width equals its distance left of centre. For
      // example, a 512-pixel texture at x = -200 gives 256 / 200 = 1.28, applied to X and Y only.
      float fitScale = (_girlImage.mainTexture.width / -2f) / localPos.x;
      var localScale = _girlImage.transform.localScale;
      Vector3 newLocalScale = new Vector3(fitScale * localScale.x, fitScale * localScale.y, localScale.z);
      _girlImage.transform.localScale = newLocalScale;
   }

   void Update() {
      // Toggles only when the states disagree: visible text is hidden while an error shows, and
      // hidden text comes back when there is no error.
      if (_shopItemImage.IsErrorShown() == _text.gameObject.activeSelf) {
         _text.gameObject.SetActive(!_shopItemImage.IsErrorShown());
      }
   }
}
