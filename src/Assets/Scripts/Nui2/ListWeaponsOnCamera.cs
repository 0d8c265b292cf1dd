/*
 * Shows a horizontally draggable, clipped strip of 3D weapon models inside the UI and auto-scrolls
 * it to the last weapon after each fill. Awake sizes the clip window from screen width and centres
 * it; SetWeapons builds one plate per weapon from the model's "weapon1" and "weapon2" children,
 * plus spacer plates at both ends when the window is wider than one plate. Update moves the panel
 * toward the last plate until the user drags, the panel hits its bounds or it arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListWeaponsOnCamera : NUIElement
{
	public UILabel weaponNameLabel;

	public float maxDiffuseStrength = 2f;

	public float minDiffuseStrength = -1f;

	public float maxRimStrength = 2f;

	public float minRimStrength = -1f;

	public float maskTextureWidth = 200f;

	public float maskTextureHeight = 200f;

	public float scrollSpeed = 300f;

	private Transform _shopGrid;

	private UIDraggablePanel _dragPanel;

	private UIPanel _itemsClipPanel;

	private List<NUIElement> _showedElements;

	private float _width = 1200f;

	private float _glowTime;

	private Transform _endPlate;

	private bool _scrollToEndPlate;

	private List<string> _listWeaponsNames;

	private int _lastCentredWeaponId = -1;

	/// <summary>
	/// Plate size in parent units; the grid's scale applies to every plate.
	/// </summary>
	private float realMaskTextureWidth => maskTextureWidth * _shopGrid.transform.localScale.x;

	private float realMaskTextureHeight => maskTextureHeight * _shopGrid.transform.localScale.y;

	private void Awake()
	{
		GetComponent(ref _shopGrid, "Grid");
		_dragPanel = base.transform.GetComponent<UIDraggablePanel>();
		_itemsClipPanel = _dragPanel.GetComponent<UIPanel>();
		_showedElements = new List<NUIElement>();
		// Visible width is the larger of screen width minus 765 and one scaled plate: a 2000-wide
		// screen with 200-wide plates gives 1235.
		_width = ((!(UIUtil.ScreenWidth() - 765f > realMaskTextureWidth)) ? realMaskTextureWidth : (UIUtil.ScreenWidth() - 765f));
		_itemsClipPanel.clipRange = new Vector4(0f, 0f, _width, realMaskTextureHeight);
		_listWeaponsNames = new List<string>();
		// Positions the strip left of centre by 765 plus half its width; when the window is only
		// one plate wide, the shift takes back half of how far that plate exceeds the screen
		// space.
		Util.SetLocalX(base.transform.parent, UIUtil.ScreenWidth() / 2f - 765f - _width / 2f + ((UIUtil.ScreenWidth() - 765f > realMaskTextureWidth) ? 0f : ((realMaskTextureWidth - UIUtil.ScreenWidth() + 765f) / 2f)));
		Util.SetLocalX(weaponNameLabel.transform, 0f);
	}

	public void SetWeapons(List<ShopWeaponData> weapons, List<string> weaponsStrings)
	{
		Clear();
		for (int i = 0; i < weapons.Count; i++)
		{
			ShopWeaponData shopWeaponData = weapons[i];
			NUIElement nUIElement = AttachElement<NUIElement>(null, _shopGrid);
			nUIElement.name = "Extender";
			// Plates sit one mask width apart, so plate i's centre is at i * maskTextureWidth.
			nUIElement.cachedTransform.localPosition = i * maskTextureWidth * Vector3.right;
			UITexture uITexture = nUIElement.gameObject.AddComponent<UITexture>();
			UIUtil.SetSize(uITexture, maskTextureWidth, maskTextureHeight);
			GameObject gameObject = Util.CreateGameObject(shopWeaponData.modelPath);
			MeshRenderer[] componentsInChildren = gameObject.GetComponentsInChildren<MeshRenderer>(includeInactive: true);
			foreach (MeshRenderer meshRenderer in componentsInChildren)
			{
				meshRenderer.useLightProbes = false;
			}
			GameObject weapon1 = Util.FindChildInHierarchy(gameObject, "weapon1");
			GameObject weapon2 = Util.FindChildInHierarchy(gameObject, "weapon2");
			// An empty pose string means zero position or angle.
			Vector3 weapon1Pos = ((!(shopWeaponData.shopScreenOnListPos1 != string.Empty)) ? Vector3.zero : Util.StringToVector(shopWeaponData.shopScreenOnListPos1));
			Vector3 weapon1Angle = ((!(shopWeaponData.shopScreenAngle1 != string.Empty)) ? Vector3.zero : Util.StringToVector(shopWeaponData.shopScreenAngle1));
			Vector3 weapon2Pos = ((!(shopWeaponData.shopScreenOnListPos2 != string.Empty)) ? Vector3.zero : Util.StringToVector(shopWeaponData.shopScreenOnListPos2));
			Vector3 weapon2Angle = ((!(shopWeaponData.shopScreenAngle2 != string.Empty)) ? Vector3.zero : Util.StringToVector(shopWeaponData.shopScreenAngle2));
			if (weapon1 != null)
			{
				Util.SetParentAndReset(weapon1.transform, nUIElement.transform);
				Util.SetAngle(weapon1.transform, weapon1Angle.x, weapon1Angle.y, weapon1Angle.z);
				Util.SetLocalX(weapon1.transform, weapon1Pos.x);
				Util.SetLocalY(weapon1.transform, weapon1Pos.y);
				Util.SetLocalZ(weapon1.transform, weapon1Pos.z);
			}
			if (weapon2 != null)
			{
				Util.SetParentAndReset(weapon2.transform, nUIElement.transform);
				Util.SetAngle(weapon2.transform, weapon2Angle.x, weapon2Angle.y, weapon2Angle.z);
				Util.SetLocalX(weapon2.transform, weapon2Pos.x);
				Util.SetLocalY(weapon2.transform, weapon2Pos.y);
				Util.SetLocalZ(weapon2.transform, weapon2Pos.z);
			}
			// Only the reparented weapon children survive; the rest of the loaded model is
			// destroyed.
			UnityEngine.Object.Destroy(gameObject);
			Util.SetLayer(nUIElement.gameObject, recursive: true, Const.GUILayer);
			_showedElements.Add(nUIElement);
			_endPlate = nUIElement.transform;
		}
		_listWeaponsNames = weaponsStrings;
		// Spacers let an end plate reach the window's middle. With width 1235, scale 1 and plate
		// 200, each spacer is 517.5 wide, centred 358.75 from the end plate, so its half-width
		// 258.75 plus the plate's 100 makes them touch.
		if (_showedElements.Count > 0 && _width > realMaskTextureWidth)
		{
			Vector3 pos = new Vector3((_width / _shopGrid.transform.localScale.x - maskTextureWidth) / 4f + maskTextureWidth / 2f, 0f, 0f);
			AddZeroExtender(_showedElements[_showedElements.Count - 1].cachedTransform.localPosition + pos);
			AddZeroExtender(_showedElements[0].cachedTransform.localPosition - pos);
		}
		_dragPanel.ResetPosition();
		_itemsClipPanel.Refresh();
		_scrollToEndPlate = true;
		_lastCentredWeaponId = -1;
	}

	private void AddZeroExtender(Vector3 pos)
	{
		NUIElement nUIElement = AttachElement<NUIElement>(null, _shopGrid);
		nUIElement.name = "Extender";
		nUIElement.cachedTransform.localPosition = pos;
		nUIElement.gameObject.layer = Const.GUILayer;
		UITexture uITexture = nUIElement.gameObject.AddComponent<UITexture>();
		UIUtil.SetSize(uITexture, (_width / _shopGrid.transform.localScale.x - maskTextureWidth) / 2f, maskTextureHeight);
		_showedElements.Add(nUIElement);
	}

	/// <summary>
	/// Removes plates and spacers alike. The names list is kept by reference from SetWeapons, so
	/// clearing it also empties the list the caller passed in.
	/// </summary>
	public void Clear()
	{
		_showedElements.ForEach(delegate(NUIElement e)
		{
			e.Remove();
		});
		_showedElements.Clear();
		_listWeaponsNames.Clear();
	}

	private void Update()
	{
		if (_endPlate != null && _scrollToEndPlate)
		{
			// Any drag momentum hands control to the user and ends the auto-scroll.
			if (Mathf.Abs(_dragPanel.currentMomentum.x) > 0.005f)
			{
				_scrollToEndPlate = false;
			}
			else
			{
				// End plate's distance from the clip centre as a fraction of visible width; its
				// sign sets the direction and its size the speed.
				float endPlateOffset = (_endPlate.localPosition.x * realMaskTextureWidth - _itemsClipPanel.clipRange.x) / _width;
				float maxMove = _endPlate.localPosition.x * realMaskTextureWidth;
				float currentSpeed = Interpolators.cubicOut(Mathf.Clamp01(Mathf.Abs(endPlateOffset) * 1.3f), 40f, scrollSpeed - 40f);
				// The frame time is capped at 0.1 s so a long frame can't jump far, and the step
				// is clamped to the end plate's own offset.
				_dragPanel.MoveRelative(new Vector3(Mathf.Clamp((0f - Mathf.Sign(endPlateOffset)) * Mathf.Min(Time.deltaTime, 0.1f) * currentSpeed, 0f - maxMove, maxMove), 0f, 0f));
				Vector3 constrainOffset = _dragPanel.GetComponent<UIPanel>().CalculateConstrainOffset(_dragPanel.bounds.min, _dragPanel.bounds.max);
				// Stops once the panel would pass its bounds, after pulling it back inside.
				if (constrainOffset.x != 0f)
				{
					_dragPanel.MoveRelative(constrainOffset);
					_scrollToEndPlate = false;
				}
				if (Mathf.Abs(endPlateOffset) < 0.01f)
				{
					_scrollToEndPlate = false;
				}
			}
		}
		int centredWeaponId = 0;
		if (weaponNameLabel != null && centredWeaponId != _lastCentredWeaponId && _lastCentredWeaponId >= 0 && _lastCentredWeaponId < _listWeaponsNames.Count)
		{
			_lastCentredWeaponId = centredWeaponId;
			weaponNameLabel.text = _listWeaponsNames[_lastCentredWeaponId];
		}
		_glowTime += Time.deltaTime;
	}
}
