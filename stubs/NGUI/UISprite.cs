// Stand-in for NGUI's UISprite: a widget drawing the sprite named spriteName from an atlas.
// Keeps the name and the atlas; nothing is drawn.
public class UISprite : UIBasicSprite
{
	UIAtlas mAtlas;
	string mSpriteName = "";

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}
}
