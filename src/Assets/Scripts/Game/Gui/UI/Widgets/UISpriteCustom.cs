// The game's sprite widget (an NGUI sprite the game's prefabs use in its place).
public class UISpriteCustom : UISprite
{
}
