/*
 * Provides the default, non-animated form of every player animation hook, with one real geometry
 * helper. Each method that takes an end delegate either invokes it synchronously before returning,
 * if it is non-null, or ignores it, so callers go on as if the animation had already finished.
 * Idle, loop, look and speed starters do nothing. Progress queries report 1 (complete) and length
 * queries report 0. PlayerBehaviour_Main holds an instance as _theModel and exposes it cast to
 * PlayerAnimatedModel. GetTargtePosition is the only method with real logic: it shifts a vantage
 * point's position sideways for standing covers.
 */
using UnityEngine;

public class PlayerModel : MonoBehaviour
{
    public delegate void AnimationEndedDelegate();
    public delegate void AnimationAdditionalEffectDelegate();

    /// <summary>
    /// Multiplied by the vantage point's local right axis in GetTargtePosition, in world units;
    /// with these defaults a standing-left cover target lands one unit to the left of the point and
    /// a standing-right one one unit to the right.
    /// </summary>
    public float OffsetLeftCover = -1;
    public float OffsetRightCover = 1;

    public float SpecialIdleDelayMin = 5f;
    public float SpecialIdleDelayMax = 10f;
    /// <summary>
    /// Returns the smallest positive float rather than 0, so the base value stays strictly above
    /// zero.
    /// </summary>
    public virtual float GetSqrtSlideMotionDistance()
    {
        return float.Epsilon;
    }
    /// <summary>
    /// The callback runs synchronously inside this call, so code the caller places after it runs
    /// after the callback; a null delegate is simply skipped.
    /// </summary>
    public virtual void DoArriveToCover(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType, AnimationEndedDelegate onEnd)
    {
        if(onEnd != null) onEnd();
    }
    public virtual void StartIdle(GripWeaponType weaponType)
    {

    }
    /// <summary>
    /// The base idle overloads ignore their arguments; only a subclass gives them an effect.
    /// </summary>
    public virtual void StartIdle(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {  
    }
    public virtual void StartIdle(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType, float timeFade)
    {
    }
    public virtual void DoSpecialIdle(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType, AnimationEndedDelegate onEnd)
    {
        if (onEnd != null) onEnd();
    }
    public virtual void StartScopeIdle(GripWeaponType weaponType)
    {
    }
    public virtual void SetLookDirection(Vector3 direction)
    {

    }
    public virtual void DoTakeCover(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType, AnimationEndedDelegate onEnd)
    {
        if(onEnd != null) onEnd();
    }
    public virtual void DoStand(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType, AnimationEndedDelegate onEnd)
    {
        if (onEnd != null) onEnd();
    }
    /// <summary>
    /// The death type and revive enums come from PlayerAnimatedModel, but this base class only
    /// completes the delegate.
    /// </summary>
    public virtual void DoDeath(WeaponType weaponType, PlayerAnimatedModel.EDeathType deathType, AnimationEndedDelegate deleg)
    {
        if (deleg != null) deleg();
    }

    /// <summary>
    /// None of the reload arguments is read here; onEnd fires at once regardless of the phase or
    /// the duration.
    /// </summary>
    public virtual void DoReload(PlayerAnimatedModel.ReloadingPhase phase, GripWeaponType weaponType, AnimationEndedDelegate onEnd, VantagePoint.CoverTypeEnum coverType, float animationDuration, ReloadingType reloadingType)
    {
        if (onEnd != null) onEnd();
    }

    /// <summary>
    /// Returns a fresh three-element array of zeros on each call, so a caller may change it without
    /// affecting later calls.
    /// </summary>
    public virtual float[] GetReloadingSequenceLengths(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType, ReloadingType reloadingType)
    {
        return new float[] { 0.0f, 0.0f, 0.0f };
    }

    public virtual float[] GetReloadingSequenceWeights(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType, ReloadingType reloadingType)
    {
        return new float[] { 0.0f, 0.0f, 0.0f };
    }

    /// <summary>
    /// This overload neither animates nor invokes onEnd, whereas the overload that takes animTime
    /// does invoke it.
    /// </summary>
    public virtual void DoSingleShot(bool inScope, WeaponType weaponType, GripWeaponType gripWeaponType, ERecoilAnimationType recoilType, AnimationEndedDelegate onEnd)
    {
    }

    public virtual void DoSingleShot(bool inScope, WeaponType weaponType, GripWeaponType gripWeaponType, ERecoilAnimationType recoilType, float animTime, AnimationEndedDelegate onEnd)
    {
        if (onEnd != null) onEnd();
    }
    public virtual void StartShootLoop(GripWeaponType weaponType, bool inScope, ERecoilAnimationType recoilType)
    { 
    }

    public virtual void DoRevive(GripWeaponType weaponType, PlayerAnimatedModel.EDeathType deathType, PlayerAnimatedModel.EReviveType typeRevive, AnimationEndedDelegate deleg)
    {
        if (deleg != null) deleg();
    }

    /// <summary>
    /// Like DoWin and the other win starters below, this ignores onEnd, so a caller waiting for
    /// that callback gets none from the base class.
    /// </summary>
    public virtual void DoDistort(bool inScope, AnimationEndedDelegate onEnd, VantagePoint.CoverTypeEnum coverType, GripWeaponType weaponType, float animationDuration)
    { 
    }

    public virtual void DoTransitionAnim(GripWeaponType weaponType, VantagePoint.TransitionOutAnimationType transitionType, AnimationEndedDelegate deleg) 
    {
        if (deleg != null) deleg();
    }
    public virtual void DoWin(GripWeaponType weaponType, AnimationEndedDelegate onEnd)
    {
    }
    public virtual void DoFlamethrowerWin(AnimationEndedDelegate onEnd)
    {
    }
    public virtual void DoTeslaWin(AnimationEndedDelegate onEnd)
    {
    }
    public virtual void DoWinLoop(GripWeaponType weaponType)
    {
    }
    public virtual void DoLose(AnimationEndedDelegate onEnd)
    {
        if (onEnd != null) onEnd();
    }
    public virtual void DoLoseLoop()
    {
    }
    public virtual void StartRunCrouchLeft(GripWeaponType weaponType, AnimationEndedDelegate onEnd)
    {
    }
    public virtual void StartRunCrouchRight(GripWeaponType weaponType, AnimationEndedDelegate onEnd)
    {
    }      
    public virtual void StartRunCrouchForward(GripWeaponType weaponType, AnimationEndedDelegate onEnd)
    {
    }
    public virtual void DoTransitionRunCrouch(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType, AnimationEndedDelegate onEnd)
    {
        if( onEnd != null ) onEnd(); 
    }

    public virtual void DoTransitionRunCrouchLeft(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType, AnimationEndedDelegate onEnd)
    {
        // Logs a warning each time it is reached and then completes the delegate like its
        // siblings.
        Debug.LogWarning("DoTransitionRunCrouchLeft");
        if( onEnd != null ) onEnd(); 
    }

    public virtual void DoTransitionRunCrouchRight(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType, AnimationEndedDelegate onEnd)
    {
        if( onEnd != null ) onEnd(); 
    }

    public virtual void DoTransitionFromRunCrouchLeft(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType, AnimationEndedDelegate onEnd)
    {
        Debug.LogWarning("DoTransitionFromRunCrouchLeft");
        if( onEnd != null ) onEnd(); 
    }

    public virtual void DoTransitionFromRunCrouchRight(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType, AnimationEndedDelegate onEnd)
    {
        if( onEnd != null ) onEnd(); 
    }

    public virtual void DoTransitionFromRunCrouch(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType, AnimationEndedDelegate onEnd)
    {
        if( onEnd != null ) onEnd(); 
    }

    /// <summary>
    /// A value of 1 means the transition has finished, so callers polling progress see it as
    /// complete at once.
    /// </summary>
    public virtual float TransitionEndAnimationProgress(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return 1f;
    }

    /// <summary>
    /// The length and duration queries return 0, which matches the instant completion of the Do*
    /// methods.
    /// </summary>
    public virtual float TransitionEndAnimationLength(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return 0f;
    }
    public virtual float VantagePointAnimationLength(GripWeaponType weaponType)
    {
        return 0f;
    }
    public virtual float GetThrowGrenadeAnimationProgress(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return 1f;
    }

    public virtual float VantagePointAnimationProgress(GripWeaponType weaponType)
    {
        return 1f;
    }
    public virtual float TransitionBeginAnimationProgress(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return 1f;
    }

    /// <summary>
    /// Starts from Vector3.zero, so a null vantage point yields the world origin. When inCover is
    /// true, only the two standing cover types add a sideways offset; any other type, or inCover
    /// false, yields the point's own position. Example: point at (2,0,5), right axis (1,0,0),
    /// CoverStandingLeft, OffsetLeftCover -1 → (1,0,5).
    /// </summary>
    public Vector3 GetTargtePosition(VantagePoint vp, bool inCover)
    {
        Vector3 targetPosition = Vector3.zero;
        if (null != vp)
        {
            targetPosition = vp.transform.position;
            if (inCover)
            {
                switch (vp.CoverType)
                {
                    case VantagePoint.CoverTypeEnum.CoverStandingLeft:
                        targetPosition += vp.transform.right * OffsetLeftCover;
                        break;
                    case VantagePoint.CoverTypeEnum.CoverStandingRight:
                        targetPosition += vp.transform.right * OffsetRightCover;
                        break;
                }
            }
        }

        return targetPosition;
    }

    /// <summary>
    /// Empty in the base class, because no delegate is ever held here to cancel.
    /// </summary>
    public virtual void CancelDelegate()
    { 
    }

    public virtual void SetVisibility(bool visible)
    {
    }

    public virtual void SetCurrentAnimationSpeed(float speed)
    {
    }

    public virtual void ResetCurrentAnimationSpeed()
    {
    }
}
