/*
 * Runs one mission-class icon on the map. Awake binds the required back and icon sprites plus
 * optional labels, backs, selection sprites and a progress bar, and wraps the object in a scaling
 * button whose clicks go to onClick. Init sets the sprite, turns the icon to face the same way as
 * the map camera, records the mission class and weapon type, sizes the label back and sets the
 * progress. The selected property tweens between normal and centre scale. SetEnabled greys the
 * icon, and Update refreshes the name label from updateTextDelegate.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class MapIcon : NUIElement {
   public UISprite _back;
   UISprite _arrow;
   public UISprite _icon;
   UILabel _nameLabel;
   UILabel _infoLabel;
   UISprite _labelBack;
   UISprite _labelBackBig;
   UISprite _labelBackRight;
   UISprite _watch;
   UIProgressBarWithBack _progressBar;
   UIBaseButton _button;
   Transform _center;

   public System.Action<MapIcon> onClick;
   public System.Func<string> updateTextDelegate;

   bool _selected;
   /// <summary>
   /// Holds up to three optional selection sprites, which are shown only while the icon is
   /// selected.
   /// </summary>
   List<UISprite> _selection = new List<UISprite>();
   UIAnimationList _selectionAnims = new UIAnimationList(3);

   public MissionClass missionClass { get; private set; }
   public WeaponType weaponType { get; private set; }

   void Awake() {
      // components
      GetComponent(out _back, "Center/Back");
      TryGetComponent(out _arrow, "Arrow");
      GetComponent(out _icon, "Center/Icon");

      TryGetComponent(out _nameLabel, "Bottom/NameLabel");
      TryGetComponent(out _infoLabel, "Bottom/InfoLabel");
      TryGetComponent(out _labelBack, "Bottom/LabelBack");
      TryGetComponent(out _labelBackBig, "Bottom/LabelBackBig");
      TryGetComponent(out _labelBackRight, "Bottom/LabelBackRight");
      TryGetComponent(out _center, "Center");
      TryGetComponent(out _watch, "Bottom/Watch");

      UISprite outSprite = null;
      // Missing selection sprites are skipped, so the list holds only the ones that exist.
      TryGetComponent(out outSprite, "Select/Selection");
      if (outSprite != null) {
         _selection.Add(outSprite);
      }
      outSprite = null;
      TryGetComponent(out outSprite, "Select/SelectionLeft");
      if (outSprite != null) {
         _selection.Add(outSprite);
      }
      outSprite = null;
      TryGetComponent(out outSprite, "Select/SelectionRight");
      if (outSprite != null) {
         _selection.Add(outSprite);
      }
      outSprite = null;

      TryGetComponent(out _progressBar, "ProgressBar");

      // A TweenScale is added here so the selected setter has a tween to drive.
      _button = gameObject.GetOrAddComponent<UIBaseButtonWithScale>();
      _button.gameObject.AddComponent<TweenScale>();
      _button.onClick += () => {
         if (onClick != null) {
            onClick(this);
         }
      };

      // _selected is already false at this point, so the setter changes nothing; the lines below
      // set up the selection animations and hide the sprites directly.
      selected = false;
      _selection.ForEach(x => UIAnimationUtil.GetAllUIAnimationsById(x, "selection", a => _selectionAnims.Add(a)));
      _selection.ForEach(x => x.gameObject.SetActive(_selected));
   }

   public bool selected {
      get {
         return _selected;
      }
      set {
         if (_selected != value) {
            _selected = value;

            _selection.ForEach(x => x.gameObject.SetActive(_selected));

            // Selecting tweens from the tapped scale up to the centre scale over 0.2 s and makes
            // that the button's resting scale. The collider is turned off, so the selected icon
            // takes no taps.
            if (_selected) {
               _selectionAnims.Play();
               var tween = _button.GetComponent<TweenScale>();
               if (tween != null) {
                  _button._originalScale.Set(Singleton<MissionsHelper>.Instance.MapIconsConfig.centerScale, Singleton<MissionsHelper>.Instance.MapIconsConfig.centerScale, Singleton<MissionsHelper>.Instance.MapIconsConfig.centerScale);
                  tween.to = _button._originalScale;
                  tween.from.Set(Singleton<MissionsHelper>.Instance.MapIconsConfig.tappedScale, Singleton<MissionsHelper>.Instance.MapIconsConfig.tappedScale, Singleton<MissionsHelper>.Instance.MapIconsConfig.tappedScale);
                  tween.duration = 0.2f;
                  tween.Reset();
                  tween.Play(true);
               }
               if (_button.collider != null) {
                  _button.collider.enabled = false;
               }
            }
            else {
               // Deselecting stops the selection animations, tweens from the centre scale back to
               // the normal scale, and turns the collider back on.
               _selectionAnims.Stop();
               var tween = _button.GetComponent<TweenScale>();
               if (tween != null) {
                  _button._originalScale.Set(Singleton<MissionsHelper>.Instance.MapIconsConfig.normalScale, Singleton<MissionsHelper>.Instance.MapIconsConfig.normalScale, Singleton<MissionsHelper>.Instance.MapIconsConfig.normalScale);
                  tween.from.Set(Singleton<MissionsHelper>.Instance.MapIconsConfig.centerScale, Singleton<MissionsHelper>.Instance.MapIconsConfig.centerScale, Singleton<MissionsHelper>.Instance.MapIconsConfig.centerScale);
                  tween.to = _button._originalScale;
                  tween.duration = 0.2f;
                  tween.Reset();
                  tween.Play(true);
               }
               if (_button.collider) {
                  _button.collider.enabled = true;
               }
            }
         }
      }
   }

   public void SetIcon(string spriteName) {
      _icon.spriteName = spriteName;
      UIUtil.ResizeToSpriteSize(_icon, Singleton<MissionsHelper>.Instance.MapIconsConfig.spriteScale);
   }

   public void SetEnabled(bool enabled) {
      // A zero-duration TweenColor applies the tint at once; only label backs that are active get
      // tinted.
      Color color = (!enabled) ? Color.gray : Color.white;
      TweenColor.Begin(this.gameObject, 0f, color);
      TweenColor.Begin(_icon.gameObject, 0f, color);
      if (_labelBackBig && _labelBackBig.gameObject.activeSelf) {
         TweenColor.Begin(_labelBackBig.gameObject, 0f, color);
      }
      if (_labelBackRight && _labelBackRight.gameObject.activeSelf) {
         TweenColor.Begin(_labelBackRight.gameObject, 0f, color);
      }
      if (_labelBack && _labelBack.gameObject.activeSelf) {
         TweenColor.Begin(_labelBack.gameObject, 0f, color);
      }
      if (_nameLabel != null) {
         _nameLabel.color = color;
      }
      if (_progressBar != null) {
         // A disabled icon shows its progress bar at 30% alpha.
         _progressBar.SetAlpha(enabled ? 1f : 0.3f);
      }
      if (_watch) {
         _watch.color = color;
      }
      _button.isDisabled = !enabled;
   }

   void Update() {
      if (updateTextDelegate != null && _nameLabel != null) {
         _nameLabel.text = updateTextDelegate();
      }
   }

   public void Init(MissionClass missionClass, WeaponType weaponType, MapView mapView, string spriteName) {
      SetIcon(spriteName);

      if (mapView != null) {
         HomeMapCamera mapCamera = mapView.mapCamera;
         this.transform.forward = mapCamera.transform.forward;
      }

      this.missionClass = missionClass;
      this.weaponType = weaponType;

      float textWidth = 0f;
      if (_nameLabel != null) {
         _nameLabel.text = string.Empty;
         // The name label's width is measured after it is cleared, and that width sizes the label
         // back below.
         textWidth = UIUtil.GetTextSize(_nameLabel).x;
      }

      int complete = MainSingleton.LevelProgression.GetClassProgress(MainSingleton.PlayerData.CurrentRegion, missionClass, weaponType);
      int total = Singleton<MissionsHelper>.Instance.GetMissionsData(MainSingleton.PlayerData.CurrentRegion, missionClass, weaponType).Count;

      if (_infoLabel != null) {
         _infoLabel.text = string.Empty;
      }

      if (_labelBack != null && _labelBackBig != null && _infoLabel != null) {
         // The info label was cleared just above, so big is false here and the small back is shown
         // at the measured width.
         bool big = !string.IsNullOrEmpty(_infoLabel.text);
         _labelBack.gameObject.SetActive(!big);
         _labelBackBig.gameObject.SetActive(big);
         if (_labelBackBig.gameObject.activeSelf) {
            UIUtil.SetWidth(_labelBackBig, 100f + textWidth);
         } else {
            UIUtil.SetWidth(_labelBack, textWidth);
         }
      }

      if (_progressBar != null) {
         // The bar is shown only for STORY and LADDER, but its value is set for every class; for
         // example, 3 of 12 missions gives 0.25.
         _progressBar.gameObject.SetActive(missionClass == MissionClass.STORY || missionClass == MissionClass.LADDER);

         _progressBar.progressValue = (float)complete / total;
      }

      _button.ResetOriginalScale();
      // Setting true and then false runs the deselect branch whatever the prior state. The icon
      // therefore ends at normal scale with its collider on and its selection sprites hidden.
      selected = true;
      selected = false;
   }
}
