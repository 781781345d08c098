/*
 * String constants for the More Games list. JSONService fetches the list from MORE_GAMES_URL and
 * each image from MORE_GAMES_IMAGE_URL plus name plus .png.
 */
using UnityEngine;

public class APIUrl {

	public const string MORE_GAMES_RESOURCE_URL = "MoreGames/CachedJSON/games";
	public const string MORE_GAMES_IMAGE_RESOURCE_URL = "MoreGames/CachedImage/";

	public const string MORE_GAMES_IMAGE_URL = "https://www.studio.example/common/images/";
	public const string MORE_GAMES_URL =  "https://www.studio.example/common/more.php";





}
