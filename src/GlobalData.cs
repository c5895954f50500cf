/// <summary>
/// Game state flags shared by every scene. They are static, so they survive level reloads.
/// </summary>
public static class GlobalData
{
	public static bool isInGamePlay;
	public static bool isInGameOver;
	public static bool isInTutorial;
	public static bool isInPause;
	public static bool isToStartMainGame;
	public static bool isHalloween;
	public static bool isDay = true;
}
