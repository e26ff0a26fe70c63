// Stand-in for Prime31's plug-in error type (P31Error), as handed to the Facebook error callback.
namespace Prime31
{
	public class P31Error
	{
	}
}
