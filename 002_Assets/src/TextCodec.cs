namespace Core
{
	internal class TextCodec
	{
	}
}
