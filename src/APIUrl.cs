/// <summary>
/// Holds four constant strings: two absolute web addresses and two relative paths, one of which
/// ends in a slash so names can be appended.
/// </summary>
public class APIUrl {
	public const string MORE_GAMES_RESOURCE_URL = "MoreGames/CachedJSON/games";
	public const string MORE_GAMES_IMAGE_RESOURCE_URL = "MoreGames/CachedImage/";
	public const string MORE_GAMES_IMAGE_URL = "https://www.moregames.example/common/images/";
	public const string MORE_GAMES_URL = "https://www.moregames.example/common/more.php";
}
