/// <summary>
/// Tag names shared by the scripts.
/// </summary>
public static class Statics
{
	public const string player = "Player";
	public const string playerCam = "MainCamera";
}
