using UnityEngine;

/// <summary>
/// A storyline window shown over a 3D scene of the level: the scene's Mission3DObjective root named by the story
/// data shows its camera view and the targets (and the sitters of their vehicles) while the window is open.
/// </summary>
public class SceneStorylineWindow : StorylineWindow
{
    protected Mission3DObjective _root;

    protected bool TuneRoot(string rootName, string[] targets, string[] sitters)
    {
        HideRoot();

        if (string.IsNullOrEmpty(rootName))
            return false;

        GameObject rootObject = GameObject.Find(rootName);
        _root = rootObject != null ? rootObject.GetComponent<Mission3DObjective>() : null;
        if (_root == null)
            return false;

        _root.Show(targets, sitters);
        return true;
    }

    protected void HideRoot()
    {
        if (_root != null)
            _root.Hide();
        _root = null;
    }

    protected override void OnPress(bool isPressed)
    {
        if (isPressed)
            HideRoot();

        base.OnPress(isPressed);
    }
}
