using UnityEngine;
using Xunit;

public class NGUITests
{
    class Receiver : MonoBehaviour
    {
        public string log = "";
        void OnPress(bool pressed) { log += "press " + pressed + ";"; }
        void OnClick() { log += "click;"; }
        void OnSelect(bool selected) { log += "select " + selected + ";"; }
    }

    public NGUITests() { Engine.Reset(); }

    [Fact]
    public void TapSendsPressReleaseAndClick()
    {
        GameObject button = new GameObject("Button");
        Receiver r = button.AddComponent<Receiver>();
        UICamera.Tap(button);
        Assert.Equal("press True;select True;press False;click;", r.log);
        Assert.Same(button, UICamera.selectedObject);
        Assert.Null(UICamera.currentTouch);
    }

    [Fact]
    public void EventListenerReceivesClicksAsDelegates()
    {
        GameObject button = new GameObject("Button");
        int clicks = 0;
        UIEventListener.Get(button).onClick = go => clicks++;
        UICamera.Tap(button);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void TweenAlphaFadesTheWidgetOverItsDuration()
    {
        GameObject go = new GameObject("Label");
        UILabel label = go.AddComponent<UILabel>();
        label.alpha = 0f;
        TweenAlpha tween = TweenAlpha.Begin(go, 1f, 1f);
        Engine.FrameStep = 0.1f;
        Engine.Frames(5);
        Assert.InRange(label.alpha, 0.3f, 0.7f);
        Engine.Frames(10);
        Assert.Equal(1f, label.alpha);
        Assert.False(tween.enabled);
    }

    [Fact]
    public void PanelAlphaMultipliesWidgetAlpha()
    {
        GameObject root = new GameObject("Panel");
        UIPanel panel = root.AddComponent<UIPanel>();
        GameObject child = new GameObject("Sprite");
        child.transform.parent = root.transform;
        UISprite sprite = child.AddComponent<UISprite>();
        sprite.alpha = 0.5f;
        panel.alpha = 0.5f;
        Assert.Equal(0.25f, sprite.finalAlpha, 3);
    }

    [Fact]
    public void InstantiateKeepsLabelAndSpriteValues()
    {
        GameObject go = new GameObject("Plate");
        UILabel label = go.AddComponent<UILabel>();
        label.text = "Hello";
        label.color = Color.red;
        UISprite sprite = go.AddComponent<UISprite>();
        sprite.spriteName = "Icon";
        sprite.fillAmount = 0.25f;
        GameObject copy = Object.Instantiate(go);
        Assert.Equal("Hello", copy.GetComponent<UILabel>().text);
        Assert.Equal(Color.red, copy.GetComponent<UILabel>().color);
        Assert.Equal("Icon", copy.GetComponent<UISprite>().spriteName);
        Assert.Equal(0.25f, copy.GetComponent<UISprite>().fillAmount);
    }

    [Fact]
    public void GridLaysChildrenOutInRows()
    {
        GameObject go = new GameObject("Grid");
        UIGrid grid = go.AddComponent<UIGrid>();
        grid.cellWidth = 100f;
        grid.cellHeight = 50f;
        grid.maxPerLine = 2;
        for (int i = 0; i < 3; i++) new GameObject("Item" + i).transform.parent = go.transform;
        grid.Reposition();
        Assert.Equal(new Vector3(100f, 0f, 0f), go.transform.GetChild(1).localPosition);
        Assert.Equal(new Vector3(0f, -50f, 0f), go.transform.GetChild(2).localPosition);
    }

    [Fact]
    public void LabelWrapsAtLineWidth()
    {
        GameObject go = new GameObject("Label");
        go.transform.localScale = new Vector3(20f, 20f, 1f);
        UILabel label = go.AddComponent<UILabel>();
        label.text = "one two three";
        label.lineWidth = 80;
        Assert.Equal("one two\nthree", label.processedText);
        Assert.Equal(new Vector2(3.5f, 2f), label.relativeSize);
    }

    [Fact]
    public void DraggablePanelMovesContentsAndKeepsTheClipArea()
    {
        GameObject go = new GameObject("Panel");
        UIPanel panel = go.AddComponent<UIPanel>();
        panel.clipping = UIDrawCall.Clipping.HardClip;
        panel.clipRange = new Vector4(0f, 0f, 200f, 100f);
        UIDraggablePanel drag = go.AddComponent<UIDraggablePanel>();
        GameObject item = new GameObject("Item");
        item.transform.parent = go.transform;
        item.transform.localPosition = new Vector3(50f, 0f, 0f);
        item.transform.localScale = new Vector3(400f, 100f, 1f);
        item.AddComponent<UISprite>();
        drag.ResetPosition();
        Assert.Equal(new Vector3(50f, 0f, 0f), go.transform.localPosition);
        Assert.Equal(new Vector4(-50f, 0f, 200f, 100f), panel.clipRange);
        Assert.Equal(Vector3.zero, panel.CalculateConstrainOffset(drag.bounds.min, drag.bounds.max));
    }
}
