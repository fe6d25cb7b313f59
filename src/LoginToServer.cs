/// <summary>
/// The game is offline unless a login to the server sets it online.
/// </summary>
public class LoginToServer
{
	public enum GameModes
	{
		Offline,
		Online
	}

	public static GameModes GameMode = GameModes.Offline;
}
