namespace Core
{
	/// <summary>
	/// The game's services, reached through ServiceLocator&lt;GameContext&gt;.Instance. This part: saved profiles,
	/// store and wallet, characters, game data, anti-cheat.
	/// </summary>
	partial class GameContext
	{
		#region Data services
		internal Holder<PlayerProfile> Profiles = new Holder<PlayerProfile>();
		internal StoreDatasManager StoreDatasManager = new StoreDatasManager();
		internal StoreSettings StoreSettings = new StoreSettings();
		internal PlayerCharacterManager PlayerCharacter = new PlayerCharacterManager();
		internal FitFlapGameDatasManager FitFlapGameDatasManager = new FitFlapGameDatasManager();
		internal DataStore dataStore = new DataStore();
		internal AntiCheat anticheat = new AntiCheat();
		#endregion
	}
}
