/*
 * Shows a two-line mission result banner whose colour reflects the outcome, then animates it: both
 * labels fade in and pulse, then slide apart sideways and fade out. Init fills the labels and
 * starts the whole sequence. Callers can poll IsAnimationPlaying to learn when it has finished.
 */
using UnityEngine;
using Zenmetor.Localization;

public class MissionResultPopup : NUIPopup
{
    public UILabel label1;
    public UILabel label2;

    /// <summary>
    /// Holds every animation component added to either label, so they start together and are
    /// checked as one group.
    /// </summary>
    private UIAnimationList _anims = new UIAnimationList(16);

    public static MissionResultPopup Open()
    {
        return NUIWindow.Open<MissionResultPopup>();
    }

    public override bool IsCached()
    {
        return false;
    }

    public void Init(bool fail)
    {
        label1.text = Strings.GetString("MISSION");
        label2.text = fail? Strings.GetString("FAILED") : Strings.GetString("COMPLETE");
        // Both labels use one colour: the negative stats colour on failure, the positive one
        // otherwise.
        label1.color = fail? MainSingleton.NUI.colors.statsNegative : MainSingleton.NUI.colors.statsPositive;
        label2.color = label1.color;
        SetupAnim(label1, true);
        SetupAnim(label2, false);
        _anims.Play();
    }

    private void SetupAnim(UILabel label, bool left)
    {
        var go = label.gameObject;
        _anims.Add(go.AddComponent<UIAnimationAlpha>().Setup(0f, 1f, 0.2f, 0.3f, Interpolators.EasingType.Linear));
        var rewardFx = go.AddComponent<UIAnimationRewardFx>();
        rewardFx.shift = new Vector3(0.0f, 0.0f, 0.0f);
        rewardFx.scale.y = 2.4f;
        rewardFx.delayBeforeStart = 0f;
        _anims.Add(rewardFx);
        // The first label slides 1600 units left and the second 1600 units right after a 1.8 s
        // delay; the fade-out set to start at 2 s overlaps the end of that slide.
        var move = go.AddComponent<UIAnimationMoveDelta>().Setup((float)(left? -1600 : 1600), 0f, 0f, 0.5f, Interpolators.EasingType.ExponentialIn);
        move.delayBeforeStart = 1.8f;
        _anims.Add(move);
        var alpha = go.AddComponent<UIAnimationAlpha>().Setup(1f, 0f, 0f, 0.3f, Interpolators.EasingType.Linear);
        alpha.delayBeforeStart = 2f;
        alpha.multiplyOriginal = false;
        alpha.animateChildren = false;
        _anims.Add(alpha);
        // Runs over the whole shared list on each call, so components added for the earlier label
        // are set again; all of them stay in place after finishing instead of being destroyed.
        _anims.ForEach(a => a.destroyOnFinish = false);
    }

    public bool IsAnimationPlaying()
    {
        return _anims.IsPlaying();
    }
}
