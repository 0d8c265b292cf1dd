// A HUD view drawn by a texture widget.
public class HUD_TextureSimpleView : HUD_Element
{
	protected UITexture _sprite;

	protected override void Create()
	{
		base.Create();
		_sprite = GetComponent<UITexture>();
	}
}
