// Stand-in for NGUI's UILabel: a widget showing a text. Keeps the text for whoever reads it.
public class UILabel : UIWidget
{
	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
