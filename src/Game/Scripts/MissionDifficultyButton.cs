/*
 * A button that shows either its Selection sprite or its Tiles texture, never both, depending on
 * selected. Resizing it also resizes the selection sprite.
 */
using UnityEngine;

public class MissionDifficultyButton : UISimpleButton {
    
    private UISprite _selection;
    private UITexture _tiles;
    
    public bool selected {
        get {
            // Reads the sprite's own active flag, so it reports the last value set.
            return _selection.gameObject.activeSelf;
        }

        set {
            _selection.gameObject.SetActive (value);
            _tiles.gameObject.SetActive (!value);
        }
    }
    
    protected override void Awake() {
        base.Awake ();
        GetComponent (ref _selection, "Selection");
        GetComponent (ref _tiles, "Tiles");
    }

    public override void SetSize (float width, float height) {
        UIUtil.SetSize (_selection, width, height);
        base.SetSize(width, height);
    }
}
