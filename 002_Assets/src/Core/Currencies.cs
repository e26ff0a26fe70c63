namespace Core
{
	/// <summary>
	/// The currencies of the store; their names are the wallet keys ("Coins", "Gems"), Money is real money.
	/// </summary>
	internal class Currencies
	{
		internal enum CurrencyKind
		{
			/// <summary>
			/// Names are the wallet keys through ToString, so renaming a member changes the key.
			/// </summary>
			Coins,
			Gems,
			Money
		}
	}
}
