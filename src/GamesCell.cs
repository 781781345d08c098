/*
 * A game tile whose Open launches the url that MoreGames assigns.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamesCell : MonoBehaviour {

	public string url;
	public RawImage image;

	#region Methods


	public void Open(){
		Application.OpenURL(url);
	}
	#endregion
}
