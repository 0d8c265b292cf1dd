/*
 * Draws the link between two node plates and animates it. Init stores both ends and sets the fill
 * look. Reposition stretches, places and rotates the link between the plates and rescales the
 * runner durations to its length. UpdateState switches material and alpha when either end becomes
 * Upgraded. Update fires the fast runner animation once per time cycle, at a moment set by the
 * link's x position, so links fire one after another across the tree.
 */
using UnityEngine;


public class UpgradeTreeBranch : NUIElement
{
    private const float             nodeMargin = 8f;

    private UISprite                _branch;
    private UISprite                _runner;

    private UpgradeTreeNodePlate    _nodeFrom;
    private UpgradeTreeNodePlate    _nodeTo;

    public Material                 branchFullMaterial;
    public Material                 branchEmptyMaterial;

    /// <summary>
    /// Runner animations are gathered by id in Awake. Their durations are rescaled on each
    /// Reposition.
    /// </summary>
    private UIAnimationList         _runnerFast = new UIAnimationList(2);
    private UIAnimationList         _runnerSlow = new UIAnimationList(2);

    private Transform               _from;
    private Transform               _to;

    private UIAnimation             _branchFill;
    private UIAnimation             _branchBlink;
    private UIAnimation             _branchBlink2;
    private UIAnimation             _scaleAnim;

    private bool                    _filled;
    private float                   _scale;
    private bool                    _fxPlayed;

    private bool                    _runnerAnimationEnabled;

    public void Init(UpgradeTreeNodePlate from_, UpgradeTreeNodePlate to_)
    {
        _nodeFrom = from_;
        _nodeTo = to_;

        _from = from_.transform;
        _to = to_.transform;

        UpdateState(true);
        _runnerAnimationEnabled = true;
    }

    private void Awake()
    {
        GetComponent(ref _branch, "Branch");
        GetComponent(ref _runner, "Runner");
        _branchFill = UIAnimationUtil.GetUIAnimationsById(_branch, "fill");
        _branchBlink = UIAnimationUtil.GetUIAnimationsById(_branch, "blink");
        _branchBlink2 = UIAnimationUtil.GetUIAnimationsById(_branch, "blink2");
        UIAnimationUtil.GetAllUIAnimationsById(_runner, "fast", delegate(UIAnimation a) { _runnerFast.Add(a); });
        UIAnimationUtil.GetAllUIAnimationsById(_runner, "slow", delegate(UIAnimation a) { _runnerSlow.Add(a); });
    }

    public void Reposition()
    {
        // Worked example: widths 200 and 200 give maxWidth 100. With centres 300 apart, scales 1
        // and margin 8, distance is 300 - 100 + 16 = 216 and _scale is 3.6. The runner durations
        // then grow with length: fast 1.08s, slow 1.8s.
        float maxWidth = (_nodeFrom.width + _nodeTo.width) * 0.5f * 0.5f;
        float distance = (Vector3.Distance(_from.localPosition, _to.localPosition) - maxWidth) + nodeMargin * (_nodeFrom.scale + _nodeTo.scale);
        _scale = distance / 60f;
        cachedTransform.localScale = new Vector3(_scale, 1f);
        _runnerFast.ForEach(a => a.duration = 0.3f * _scale);
        _runnerSlow.ForEach(a => a.duration = 0.5f * _scale);
        // The link is placed along the from-to direction. For the example above it sits (50 + 216)
        // / 2 - 8 = 125 units from the from node.
        transform.localPosition = _from.localPosition + (_to.localPosition - _from.localPosition).normalized * ((_nodeFrom.width * 0.5f * 0.5f + distance) / 2f - _nodeFrom.scale * nodeMargin);
        Util.SetLocalZ(transform, 0f);
        // The rotation angle comes from atan2 of the offset, so the link points from the from node
        // to the to node.
        float angle = Mathf.Atan2(_to.localPosition.y - _from.localPosition.y, _to.localPosition.x - _from.localPosition.x) * Mathf.Rad2Deg;
        transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
    }


    public void UpdateState()
    {
        UpdateState(false);
    }

    private void UpdateState(bool fromInit)
    {
        // A link counts as filled when either end is Upgraded. An unfilled link is drawn at 0.3
        // alpha. Init forces the first apply even if the stored flag already matches.
        bool filled = _nodeFrom.state == UpgradeTreeNodePlate.State.Upgraded || _nodeTo.state == UpgradeTreeNodePlate.State.Upgraded;

        if (_filled != filled || fromInit)
        {
            _branch.material = filled ? branchFullMaterial : branchEmptyMaterial;
            _filled = filled;

            _branch.alpha = _filled ? 1f : 0.3f;
        }
    }

    /// <summary>
    /// The blink plays during the fill. When the fill finishes, the blink is swapped for the second
    /// blink and the slow runner starts.
    /// </summary>
    public void PlayFillAnimation(float delay)
    {
        _branchFill.Play();
        _branchBlink.Play();
        _branchFill.onFinish = delegate()
        {
            _branchBlink.Stop();
            _branchBlink2.Play();
            _runnerSlow.Play();
        };
    }

    private void Update()
    {
        if (!_runnerAnimationEnabled)
        {
            return;
        }

        // timeRem sweeps 0..1000 every 1000/300, about 3.33s. The fast runner fires once when the
        // sweep passes the link's x position modulo 1000, and the flag resets when the sweep wraps
        // below it. For example, at x 300 it fires about 1s into each cycle. It is skipped while
        // the fill or the slow runner is playing.
        float frameTimeRem = cachedTransform.localPosition.x % 1000f;
        float timeRem = Time.time * 300f % 1000f;

        if (timeRem < frameTimeRem)
        {
            _fxPlayed = false;
        }
        else if (timeRem > frameTimeRem && !_fxPlayed)
        {
            _fxPlayed = true;

            if (!_branchFill.isPlaying && !_runnerSlow.IsPlaying())
            {
                _runnerFast.Play();
            }
        }
    }
}
