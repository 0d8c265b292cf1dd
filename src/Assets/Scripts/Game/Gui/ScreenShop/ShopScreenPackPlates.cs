/*
 * Lays out and animates one pack plate in the shop. Awake caches child objects and widgets found
 * by path under this object and under weaponsListTransform. SetPackContent then shows or hides
 * them together, sizes the header background, places the pack content, passes weapon lists to the
 * ListWeaponsOnCamera component and starts a fade and scale-in. Every animation built here goes
 * into the shared _anims list, and SetPackContent stops and clears that list before building new
 * ones. Awake has to run before SetPackContent, because SetPackContent uses only the cached
 * references.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopScreenPackPlates : MonoBehaviour
{
	public GameObject				weaponsListTransform;  // заполняется в континюере GUI формы, т.к. если сразу в нужном префабе положить - будет неправильный порядок(тень не отрисовуется)
	private GameObject				_packContent;
	private GameObject				_exclusiveWeaponParent;
	/// <summary>
	/// Holds the "WeaponString" child found in Awake if one exists; SetPackContent deactivates each
	/// entry.
	/// </summary>
	private List<GameObject>		_weaponsInPack = new List<GameObject>();
	/// <summary>
	/// Shared by SetWeaponString and PlayAppearAnimation so that StopAllAnimations can stop them
	/// all at once.
	/// </summary>
	private UIAnimationList 		_anims = new UIAnimationList(16);
	private UIWidget                _packBackWidget;
	private UIWidget                _exclusiveWeaponBackWidget;

    ListWeaponsOnCamera        _weaponsOnCamera;   // для выдачи камере (для 3D picture) - шоб их рисовало и со всеми настройками типа тени

	void Awake()
	{
        // Looks under weaponsListTransform, so that field must already be assigned when Awake
        // runs.
        _weaponsOnCamera = Util.FindChild(weaponsListTransform, "PackContentList").GetComponent<ListWeaponsOnCamera>();
		_packContent = Util.FindChild(this, "PackContent");
        Util.GetComponent(this, ref _packBackWidget, "PackContent/Back");

		GameObject weapon = Util.FindChild(_packContent, "WeaponString");
		// If the child is missing the list stays empty and the hide loop in SetPackContent does
		// nothing.
		if (weapon != null) _weaponsInPack.Add(weapon);

		_exclusiveWeaponParent = Util.FindChild(this, "ExclusiveWeapon");
        Util.GetComponent(this, ref _exclusiveWeaponBackWidget, "ExclusiveWeapon/Back");
	}

	public void SetPackContent(bool visible, PackShopItem packShopItem)
	{
		// These three objects are toggled together so the 3D weapon list never stays visible
		// without its plate.
		_packContent.SetActive(visible);
        _weaponsOnCamera.gameObject.SetActive(visible);
        weaponsListTransform.SetActive(visible);

		if (visible)
        {
			// Stops animations from an earlier call before new ones are added to the same list.
			StopAllAnimations();

			if (packShopItem != null)
			{
                // выключаем все  WeaponStrings
				for (int n = 0; n < _weaponsInPack.Count; n++)
					_weaponsInPack[n].SetActive(false);

				float height;
				var weaponsData = new List<ShopWeaponData>();
                var weaponsId = new List<string>();
				
				// With these values the header background is resized to height 5.
				float packHeaderHeight = 5f;   // header-part height
				float exclusiveWeaponHeight = packHeaderHeight + 10f;
				float packBackHeight = 5f;

				_exclusiveWeaponParent.SetActive(false);

                // pack title background
                UIUtil.SetSize(_packBackWidget, UIUtil.GetWidth(_packBackWidget), packHeaderHeight);

				if (_exclusiveWeaponParent.activeInHierarchy)
                {
					UIUtil.SetSize(_exclusiveWeaponBackWidget, UIUtil.GetWidth(_exclusiveWeaponBackWidget), packBackHeight);

                    // With the values above, offset = (5 + 15) / 2 = 10, so the pack content goes
                    // to 5 - 10 = -5 and the exclusive weapon to 5 + 15 - 10 = 10.
                    float offset = (packBackHeight + exclusiveWeaponHeight) / 2f;  // смещение вниз тайтл-а пака, чтоб вынести 2ое оружие
					Util.SetLocalY(_packContent.transform, packHeaderHeight - offset);
					Util.SetLocalY(_exclusiveWeaponParent.transform, packBackHeight + exclusiveWeaponHeight - offset);
				}
                else
                {
					// With a header height of 5 this places the pack content at y = 2.5.
					Util.SetLocalY(_packContent.transform, packHeaderHeight / 2f);  // просто одна оружка - пак-бак покажется ниже - на половину его высоты
				}

				// выдаем на камеру
				_weaponsOnCamera.SetWeapons(weaponsData, weaponsId);
					
				// A delay of 0 starts the appear animation at once.
				PlayAppearAnimation(0);
			}
		}
        else
        {
            _exclusiveWeaponParent.SetActive(false);
        }
	}

	/// <summary>
	/// Fills the tier icon and label under parentTr from data and weapon, registers a scale-in on
	/// the icon in _anims, and returns the tier icon's height.
	/// </summary>
	private float SetWeaponString(ShopWeaponData data, WeaponShopItem weapon, Transform parentTr)
	{
		var tierIcon = parentTr.FindChild("TierIcon").GetComponent<UISpriteCustom>();
		var label = parentTr.FindChild("Label").GetComponent<UILabel>();

		// A negative Tier hides the icon, but SetupTierIcon is still called with that value.
		tierIcon.gameObject.SetActive(data.Tier >= 0);
		UIUtil.SetupTierIcon(tierIcon, data.Tier);
		// For a nameId of "gun" and a Type of X, the label reads "gun (X)".
		label.text = weapon.nameId + string.Format(" ({0})", data.Type.ToString());

		// добавляем анимку
		var anim = tierIcon.gameObject.AddComponent<UIAnimationScaleRelative>().Setup(new Vector2(0.001f, 0.001f), Vector2.one, 0f, 0.4f, Interpolators.EasingType.Linear);
		_anims.Add(anim);

		return UIUtil.GetHeight(tierIcon);
	}

	public void StopAllAnimations()
	{
		_anims.StopAndClear();
	}

	private void PlayAppearAnimation(float delay)
	{
		// Fades from 0.01 to full alpha over 0.2 s after the delay; with animateChildren off, only
		// the two back widgets added below are faded.
		var alphaAnim = gameObject.AddComponent<UIAnimationAlpha>().Setup(0.01f, 1f, delay, 0.2f, Interpolators.EasingType.Linear);
        alphaAnim.animateChildren = false;
        alphaAnim.multiplyOriginal = true;
        alphaAnim.AddWidget(_packBackWidget); 
        alphaAnim.AddWidget(_exclusiveWeaponBackWidget);
		_anims.Add(alphaAnim);

		// Scales x from 0.0001 to 1 while y stays at 1, so the pack background widens over 0.5 s.
		var scaleCenterAnim = _packBackWidget.gameObject.AddComponent<UIAnimationScaleRelative>().Setup(
            new Vector2(0.0001f, 1f), Vector2.one, delay, 0.5f, Interpolators.EasingType.Linear);
		_anims.Add(scaleCenterAnim);

        // The exclusive background is only scaled when it is active.
        if (_exclusiveWeaponParent.activeInHierarchy)
        {
			var scaleHeightAnim = _exclusiveWeaponBackWidget.gameObject.AddComponent<UIAnimationScaleRelative>().Setup(
                new Vector2(0.0001f, 1f), Vector2.one, delay, 0.5f, Interpolators.EasingType.Linear);
			_anims.Add(scaleHeightAnim);
        }

		// All queued animations start together.
		_anims.Play();
	}
}
