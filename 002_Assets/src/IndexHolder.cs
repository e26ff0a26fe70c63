/*
 * Wraps one int index that is fixed at construction; the parameterless constructor leaves it 0.
 */
namespace Core
{
	internal class IndexHolder
	{
		// Fields
		private int index;

		// Methods
		internal IndexHolder()
		{
		}

		internal IndexHolder(int pIndex)
		{
			this.index = pIndex;
		}

		// Properties
		internal int Index
		{
			get
			{
				return this.index;
			}
		}
	}
}
