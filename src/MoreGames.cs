/*
 * Builds the More Games screen from the list that JSONService saved. Every entry whose build ID
 * differs from this app's gets a cell, cloned from the cell prefab under parent and given its link
 * and its saved image. All of this runs synchronously in Start from files in the persistent path,
 * so an update must already have been saved or GetJSONFromResources throws.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class MoreGames : MonoBehaviour {

    #region Properties

    /// <summary>
    /// Entries with this build ID are this app itself and get no cell.
    /// </summary>
    public const string BUILD_ID = "com.thecyravan.mazik";
    public GameObject parent;
    public GameObject cell;
	private static Action<bool> sw;
	private List<GameObject> gamesList = new List<GameObject>();
    #endregion

    #region Mono_methods

    void Start(){

		AnalyticsService.Report("Mazik - More Games");
	

		// The completion callback does nothing here.
		ParseJSON(JSONService.GetJSONFromResources(), (bool success) => {

		});

    }
    #endregion

    #region Methods

    /// <summary>
    /// success is called after the last entry is checked, so an empty list never calls it.
    /// </summary>
    private void ParseJSON(string jsonString, Action<bool> success){

        var arrayData = JSON.Parse(jsonString)["moreGames"];

        for (int i = 0; i < arrayData.Count; i++){

            //ignore its own game
            string buildID = (string)arrayData[i][1];

            if (buildID != BUILD_ID)
            {
                //get links
                string url = JSONService.GetURL(arrayData[i]);

                //get image names
                string imageName = (string)arrayData[i][2];

                //create canvas
                CreateItem(url, imageName);

			}

            //return if the process is done
            if (i == arrayData.Count - 1)
            {
                success(true);
            }
        }
    }

    private void CreateItem(string url, string imageName){
        
		var c = Instantiate (cell);
		c.transform.parent = parent.transform;
		c.transform.localPosition = Vector3.zero;
		// Assigning transform.parent keeps the world position, so position and scale are then set
		// locally: the parent's origin at 1.4 times size.
		c.transform.localScale = new Vector3 (1.4f, 1.4f, 1f);
		c.GetComponent<GamesCell> ().url = url;

		//get the local path image by image name
		GetImage (imageName, (Texture2D texture) => {
			// GetImage calls back at once, so each cell is shown only after its texture is set.
			c.GetComponent<GamesCell> ().image.texture = texture;
			c.gameObject.SetActive (true);
		});

		gamesList.Add (c);

    }

	private void GetImage(string imageName, Action<Texture2D> image){

		//load the images from where it is saved
	
		image(JSONService.LoadImage(imageName+".png"));


	}

    #endregion
}
