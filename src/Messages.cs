/*
 * Default English text for each localization key, held in public static fields whose names are the
 * keys. Localize.SaveDefaultLanguage reads these fields by reflection and writes one name,value
 * row per field. Renaming a field therefore renames its key. The fields are static but not const,
 * so GetValue(null) picks up any value changed at run time.
 */
using UnityEngine;

public class Messages  {

	/// <summary>
	/// The row written for this field is avg,AVERAGE.
	/// </summary>
	public static string avg = "AVERAGE";
	public static string best_score = "Best Score";
	public static string best = "BEST";
	public static string cancel = "CANCEL";
	public static string congratulation = "CONGRATULATION!";
	public static string download_this_amazing_game = "#Mazik is so much FUN!!!Download this amazing game! https://download.example/mazik";
	public static string game_over = "GAME OVER";
	public static string game_played = "GAME PLAYED";
	public static string got_it = "Got It";
	/// <summary>
	/// This value contains a comma, so its row reads if_you_like_this_game,If you like the game,
	/// would you please leave a review? Splitting only at the first comma keeps the whole sentence
	/// as the value.
	/// </summary>
	public static string if_you_like_this_game = "If you like the game, would you please leave a review?";
	public static string language = "LANGUAGE";
	public static string more_games = "MORE GAMES";
	public static string no = "NO";
	public static string oops = "OOPS!";
	public static string ok = "OK";
	public static string paused = "PAUSED";
	public static string purchase = "PURCHASE";
	public static string rate = "RATE";
	public static string resume = "RESUME";
	public static string resume_game = "RESUME GAME?";
	public static string removed_all_ad = "Removed all ADS!!";
	public static string restored_all_items = "Restored all items!";
	public static string ruby = "Ruby";
	public static string shared_title = "#Mazik";
	public static string successfully_purchased = "Successfully Purchased";
	public static string score = "Score";
	public static string stats = "STATS";
	public static string settings = "SETTINGS";
	public static string tap_here_to_rotate_left = "Tap here to rotate left";
	public static string tap_here_to_rotate_right = "Tap here to rotate right";
	public static string total_score = "TOTAL SCORE";
	public static string time_spent = "TIME SPENT";
	public static string tutorial = "TUTORIAL";
	public static string there_was_a_problem_connection_to_the_network = "There was a problem connecting to the network! Try again.";
	public static string there_was_a_problem_during_purchase = "There was a problem during purchase! Please try again.";
	public static string there_was_a_problem_during_restore_purchase = "There was a problem during restore purchase! Please try again.";
	public static string video_stopped_by_user = "Video cancelled - No bonus life acquired";
	public static string video_stopped_by_user_in_incentive_bonus = "Video cancelled - No stars acquired!";
	public static string yes = "YES";
}
