using UnityEngine;

/// <summary>
/// Base post effect with no-op defaults. Init allocates resources, Tick runs each update, DoPass
/// runs the passes, PatchCompose binds outputs to the compose material, and Destroy frees
/// resources. By default there are zero passes and no reset request.
/// </summary>
public class PostEffect
{
    /**
     * Init
     * 
     * This function delegate is required to be implemented and work properly for all perform/execution pipelines.
     * This provides materials constructed in Init, with appropriate shaders and render states for render(), and
     * gives the subclasses an opportunity to construct any buffers they may require.  render() can only do what's possible
     * from within an Init() call.
     */
    public virtual void Init( PostEffectSettings settings, Camera postProcessManagerCamera, RenderTextureManager renderTextureManager )
    {
    }

    /**
     * Destroy
     * 
     * This function delegate must be implemented to destroy off any video buffers, build-time materials, or the like
     */
    public virtual void Destroy()
    {
    }

    /**
     * IsVisible
     * 
     * This function determines if the post effect is uh, visible or not
     */
    public bool IsVisible
    {
        get { return _visible; }
    }

    /// <summary>
    /// Changed only by Show and Hide, so overrides must call the base versions to keep IsVisible
    /// correct.
    /// </summary>
    bool _visible;

    /**
     * Show
     * 
     * This function activates the post effect, and exposes it and all its affects to the post effect manager/pipeline
     */
    public virtual void Show()
    {
        _visible = true;
    }

    /**
     * Hide
     * 
     * This function deactivates the post effect, and hides it from the post effect manager/pipeline.
     */
    public virtual void Hide()
    {
        _visible = false;
    }

    /**
     * GetPassCount
     * 
     * This function returns the total number of passes for this post effect during the 
     * pipeline reverse
     */
    public virtual int GetPassCount()
    {
        return 0;
    }

    /// <summary>
    /// Subclasses return Reset when a setting fixed at Init has changed.
    /// </summary>
    public enum PipelineResetStatus { Reset, DontReset }

    /**
     * Tick
     * 
     * This function is called every Update() cycle of PostEffectManager just before the pipeline effects are resolved.
     * It checks materials for dirty state, and updates the materials accordingly based on parameters that can be adjusted in 
     * realtime.
     * 
     * Returns Reset if it requests the pipeline to be rebuilt, otherwise DontReset
     */
    public virtual PipelineResetStatus Tick( PostEffectSettings settings )
    {
        return PipelineResetStatus.DontReset;
    }

    /**
     * DoPass
     * 
     * This function executes a single pass of the whole post effect, and is driven by the reverse pipeline
     */
    public virtual void DoPass( PostEffectSettings settings, RenderTextureWrapper source, RenderTextureWrapper sourceDepth, int passIndex )
    {
    }

    /**
     * PatchCompose
     * 
     * This function is called during Pipeline construction, and provides an interface for post effects to access
     * their appropriate textures from a given wrapped render texture after a post effect is finished, prefixes should depend upon the 
     * post effect class for unity shader conventions
     */
    public virtual void PatchCompose( PostEffectSettings settings, Material composeMaterial )
    {
    }
}
