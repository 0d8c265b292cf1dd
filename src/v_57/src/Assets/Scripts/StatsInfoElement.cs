/*
 * Shows one stat row with a name, an animated value, an optional signed difference with a coloured
 * arrow, an optional icon, and a bar with a main and an alternative fill. SetInfo sets the labels
 * and starts count animations through SetVals and SetValsImpl. It also stores the bar targets as
 * fractions of maxVal, which Update eases toward each frame. PlayAppearAnimation fades the row in
 * and resets the smoothed values to -1, so the bars refill from there.
 */
using UnityEngine;

public class StatsInfoElement : NUIElement {
   /// <summary>
   /// Compare shows the value plus its difference to the alternative. Override shows only the
   /// alternative value, coloured by whether it is higher.
   /// </summary>
   public enum Mode {
      Compare,
      Override
   }

   private StatsProgressBar _progressBar;
   private UILabel _statLabel;
   private UILabel _valLabel;
   private UILabel _alternativeValLabel;
   private UISprite _icon;
   private UISprite _arrow;

   private UIAnimationList _anims = new UIAnimationList(16);

   private float _val;
   private float _valSmoothed;
   private float _alternativeVal;
   private float _alternativeValSmoothed;

   /// <summary>
   /// These are the last values given to the count animations, so the next animation starts from
   /// what is already on screen.
   /// </summary>
   private float _prevVal = 0f;
   private float _prevAlternativeVal = 0f;

   void Awake() {
      GetComponent(out _progressBar, "StatsProgressBar");
      GetComponent(out _statLabel, "StatLabel");
      GetComponent(out _valLabel, "RightStats/ValLabel");
      GetComponent(out _alternativeValLabel, "RightStats/AlternativeValLabel");
      GetComponent(out _arrow, "RightStats/ArrowUp");
      GetComponent(out _icon, "Icon");
      _icon.gameObject.SetActive(false);
   }

   public void SetInfo(string name, float val, float alternativeVal, float maxVal, Mode mode) {
      SetInfo(name, val, alternativeVal, maxVal, mode, null, Color.white);
   }

   public void SetInfo(string name, float val, float alternativeVal, float maxVal, Mode mode, string iconSprite, Color iconColor) {
      _anims.StopAndClear();

      _statLabel.text = name;

      var equals = 10 * val == 10 * alternativeVal;

      // When the values are equal, Compare mode hides the difference label and arrow, and Override
      // shows the plain value in white.
      if (equals) {
         val = alternativeVal;
      }

      if (mode == Mode.Compare) {
         // The labels hold their final text only long enough to place the difference label and
         // arrow beside them. The old text is then restored so the count animation starts from it.
         var prevVal = _valLabel.text;
         var prevAltVal = _alternativeValLabel.text;
         _valLabel.color = Color.white;
         _alternativeValLabel.color = (alternativeVal) > val ? MainSingleton.NUI.colors.statsPositive : MainSingleton.NUI.colors.statsNegative;
         _alternativeValLabel.gameObject.SetActive(!equals);
         _valLabel.text = val.ToString();
         // For example, val 12 and alternative 15 give a difference of 3, shown in the positive
         // colour with the arrow at 0 degrees. Values 15 and 12 give -3, shown in the negative
         // colour with the arrow turned 180.
         _alternativeValLabel.text = ((alternativeVal) - val).ToString();
         Util.RepositionTransformFromLabel(Util.RepositionType.Horizontal, _valLabel, _alternativeValLabel.transform, 30f);
         _arrow.gameObject.SetActive(!equals);
         _arrow.color = _alternativeValLabel.color;
         _arrow.transform.localRotation = Quaternion.Euler(0f, 0f, (alternativeVal) > val ? 0 : 180);
         Util.RepositionTransformFromLabel(Util.RepositionType.Horizontal, _valLabel, _arrow.transform, 15f);
         _valLabel.text = prevVal;
         _alternativeValLabel.text = prevAltVal;
         SetVals(val, alternativeVal);
      }
      else if (mode == Mode.Override) {
         _valLabel.color = equals ? Color.white : ((alternativeVal) > val ? MainSingleton.NUI.colors.statsPositive : MainSingleton.NUI.colors.statsNegative);
         _alternativeValLabel.gameObject.SetActive(false);
         _arrow.gameObject.SetActive(false);
         SetVals(equals ? val : alternativeVal, null);
      }

      var showIcon = iconSprite != null;
      _icon.gameObject.SetActive(showIcon);

      if (showIcon) {
         _icon.spriteName = iconSprite;
         UIUtil.ResizeToSpriteSize(_icon, 0.7f);
         _icon.color = iconColor;
      }

      // 30 out of a maxVal of 60 gives a bar target of 0.5.
      _val = val / maxVal;
      _alternativeVal = alternativeVal / maxVal;

      // Keeps a visible gap between the two fills: 0.50 against 0.51 moves the alternative to
      // 0.52.
      if (!equals && Mathf.Abs(_val - _alternativeVal) < 0.02f) {
         _alternativeVal = _val + Mathf.Sign(_alternativeVal - _val) * 0.02f;
      }
   }

   void SetVals(float val, float? alternativeVal) {
      if (alternativeVal != null) {
         // The second count animation receives the difference, not the alternative value itself.
         SetValsImpl(val, alternativeVal.Value - val);
      } else {
         SetValsImpl(val, alternativeVal);
      }
   }

   void SetValsImpl(float val, float? alternativeVal) {
      var animTextValTop = _valLabel.gameObject.GetOrAddComponent<UIAnimationCountText>();
      animTextValTop.destroyOnFinish = false;
      animTextValTop.round = (Mathf.Ceil(val) == val);
      animTextValTop.Setup(_prevVal, val, 0f, 0.33f, Interpolators.EasingType.SinusoidalOut, delegate (float v) {
         return v.ToString("0.#");
      });
      animTextValTop.Play();
      _prevVal = val;

      if (alternativeVal != null) {
         var animTextValBot = _alternativeValLabel.gameObject.GetOrAddComponent<UIAnimationCountText>();
         animTextValBot.destroyOnFinish = false;
         animTextValBot.round = (Mathf.Ceil(alternativeVal.Value) == alternativeVal);
         // Positive differences get an explicit plus sign, such as +2.5; negative ones keep their
         // minus.
         var format = (alternativeVal > 0) ? "+0.#" : "0.#";
         animTextValBot.Setup(_prevAlternativeVal, alternativeVal.Value, 0f, 0.33f, Interpolators.EasingType.SinusoidalOut, delegate (float v) {
            return v.ToString(format);
         });
         animTextValBot.Play();
         _prevAlternativeVal = alternativeVal.Value;
      }
   }

   public void ResetSmooth() {
      _valSmoothed = -1f;
      _alternativeValSmoothed = -1f;
   }

   private float smoothDamping {
      get {
         return 10f;
      }
   }

   void Update() {
      // Each frame moves deltaTime times 10 of the remaining gap, about a sixth at 60 fps, and
      // stops once within 0.001.
      if (Mathf.Abs(_valSmoothed - _val) > 0.001f) {
         _valSmoothed = Mathf.Lerp(_valSmoothed, _val, Time.deltaTime * smoothDamping);
         _progressBar.progressValue = _valSmoothed;
      }

      if (Mathf.Abs(_alternativeValSmoothed - _alternativeVal) > 0.001f) {
         float damping = 0f;
         // The alternative fill eases the same way while far off, but jumps straight to its target
         // once within 0.05.
         if (Mathf.Abs(_alternativeValSmoothed - _alternativeVal) > 0.05f) {
            damping = Time.deltaTime * smoothDamping;
         }
         else {
            damping = 1f;
         }
         _alternativeValSmoothed = Mathf.Lerp(_alternativeValSmoothed, _alternativeVal, damping);
         _progressBar.alternativeProgressValue = _alternativeValSmoothed;
      }
   }

   public void PlayAppearAnimation(float delay) {
      // A call made while the fade is still playing is ignored, so repeated calls do not restart
      // it.
      if (_anims.IsPlaying()) {
         return;
      }

      _anims.StopAndClear();
      ResetSmooth();

      var fadeInDelay = delay;
      var fadeInDuration = 0.3f;

      // Each accepted call adds a new alpha component. It fades the row and all its children,
      // inactive ones included, from 0.01 to 1 over 0.3 s after the given delay.
      var anim = gameObject.AddComponent<UIAnimationAlpha>().Setup(0.01f, 1f, fadeInDelay, fadeInDuration, Interpolators.EasingType.BackIn);
      anim.animateChildren = true;
      anim.includeInactive = true;
      _anims.Add(anim);

      _anims.ForEach(a => a.Play());
   }
}
