namespace Core
{
	internal class TextCodec
	{
		/// <summary>
		/// Scrambles a save text (Base64 of its UTF-8 bytes): one line, any characters.
		/// </summary>
		internal static string Encode(string text)
		{
			// The output is ASCII only, so a saved file holds one line with no markup characters.
			return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
		}

		/// <summary>
		/// Gives back the text scrambled by Encode; throws FormatException on a damaged text.
		/// </summary>
		internal static string Decode(string text)
		{
			return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(text));
		}
	}
}
