/*
 * A battle button that also shows an energy cost. Each text change blocks taps until the next
 * frame, and Init styles the button, can dock it at the screen bottom, and wires the click.
 */
using System;
using UnityEngine;
using Zenmetor.Localization;

public class MissionStartButton : UIMainButton {
   UILabel _energyLabel;
   Transform _energyBlock;

   public float animDelay = 0;
   public float animDuration = 1f;
   public float animAlphaFrom = 0.5f;
   public float animAlphaFromPressed = 0.75f;
   public float animShiftX = 20f;
   public float animAlphaTo = 1f;
   public float animBlobSize = 100f;
   public float animBlobDistance = 200f;

   protected override void Awake() {
      base.Awake();
      GetComponent(out _energyLabel, "EnergyBlock/EnergyLabel");
      GetComponent(out _energyBlock, "EnergyBlock");

      // привет, костыли!
      _energyBlock.gameObject.SetActive(true);
   }

   public void SetEnergyCost(int energyCost) {
      _energyLabel.text = string.Format("{0:0}", energyCost);
   }

   public void HideEnergyBlock() {
      //костыль
      if (null != _energyBlock) {
         _energyBlock.gameObject.SetActive(false);
      }
   }

   /// <summary>
   /// The collider is turned off here and back on in Update, so a tap in the same frame as a text
   /// change is ignored.
   /// </summary>
   public override void SetText(string text1, string text2 = null) {
      base.SetText(text1, text2);
      boxCollider.enabled = false;
   }

   void Update() {
      boxCollider.enabled = true;
   }

   public void Init(Action onClickAction, bool tuneRect) {
      if (tuneRect) {
         // Puts the button's bottom edge 10 units above the screen's bottom edge, using the
         // current height. For example, screen height 1536 and height 100 give y = -768 + 50 + 10
         // = -708.
         Util.SetLocalY(cachedTransform, -UIUtil.ScreenHeight() / 2f + height / 2f + 10f);
      }
      SetStyle(UIMainButton.Style.BattlePositive);
      if (tuneRect) {
         SetSize(width, 168f);
      }
      SetText(Strings.GetString("Battle"));

      onClick = onClickAction;
   }
}
