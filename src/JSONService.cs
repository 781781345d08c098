/*
 * Keeps the More Games list and its images stored as files in the persistent data folder. On the
 * first start, while the FirstTimeMoreGames preference is still 0, it reads the list from a
 * bundled Resources text asset and the images from bundled textures. On later starts it downloads
 * the list and each image instead. Every image is re-encoded to PNG and held in memory until all
 * of them have arrived; only then does Start write the images and the JSON text to disk. MoreGames
 * later reads those files back through the static GetJSONFromResources and LoadImage.
 */
using UnityEngine;
using System.Collections;
using System;
using SimpleJSON;
using System.IO;
using System.Collections.Generic;

public class JSONService : MonoBehaviour {

	#region Properties

	public static JSONService Instance;
	/// <summary>
	/// Set once an update has finished, so later Start calls in the same session skip the download.
	/// </summary>
	public static bool hasUpdated;
	private string json = string.Empty;
	/// <summary>
	/// Parallel lists: entry i of imageByteList holds the PNG bytes for the name at entry i of
	/// imageNameList, filled in completion order.
	/// </summary>
	private List<byte[]> imageByteList = new List<byte[]>();
	private List<string> imageNameList = new List<string>();

	/// <summary>
	/// Counts finished images across every download this instance starts.
	/// </summary>
	private int progress = 0;

	#endregion

	#region Mono_methods

	/// <summary>
	/// Keeps the first instance across scene loads and destroys any later copy.
	/// </summary>
	void Awake(){
		if(Instance == null){
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}else Destroy(gameObject);
	}

	#endregion





	#region Init


	void Start () {
		if(!hasUpdated){
			// Runs once every image has finished; the bool argument is ignored.
			UpdateJSON( (bool updated) => {
				hasUpdated = true;
				//Write the image in app directory
				for(int i=0;i<imageByteList.Count;i++){
					Save(imageByteList[i], imageNameList[i]);
				}
				//Write the json file in app directory
				Save("games.json", json);
			});
		}
	}

	/// <summary>
	/// Chooses the bundled or the remote source by the preference, then calls updated(true) when
	/// the finished count equals the number of list entries. If the list is empty, or any remote
	/// image returns an error, the count never gets there and updated is never called.
	/// </summary>
	private void UpdateJSON(Action<bool> updated){
		
		//read from resources if this is the first time
		if(PlayerPrefs.GetInt("FirstTimeMoreGames") == 0){
			//read/store from resources
			json = Resources.Load("_MoreGames/games").ToString();
			// Entries are read by position: index 1 is a build ID, index 2 an image name and index
			// 3 a link.
			var parsedJson = JSON.Parse(json)["moreGames"];
			
			for(int i=0;i<parsedJson.Count;i++){
				string imageName = (string)parsedJson[i][2];
				StartCoroutine(DownloadImage(imageName, (bool done) => {
					if(done){
						progress++;
						if(progress == parsedJson.Count){
							updated(true);
							// Only the bundled branch sets this, so every later launch takes the
							// remote branch.
							PlayerPrefs.SetInt("FirstTimeMoreGames",1);
						}
						
					}
					
				})
				              );
			}
		}
		else{
			StartCoroutine(GetJSONFromRemote( (string jsonData) => {
				json = jsonData;
				// An empty response skips the whole update, so nothing is saved and the callback
				// never runs.
				if(json != string.Empty){
					//parse json data
					var parsedJson = JSON.Parse(json)["moreGames"];
					
					//download images
					for(int i=0;i<parsedJson.Count;i++){
						string imageName = (string)parsedJson[i][2];
						StartCoroutine(DownloadImage(imageName, (bool done) => {
							if(done){
								progress++;
								if(progress == parsedJson.Count){
									updated(true);
								}
								
							}
							
						})
						               );
					}
					
				}
			})
			              );
		}
	}


	/// <summary>
	/// Adds one image's bytes and name to the shared lists and reports done(true); after a download
	/// error it reports nothing.
	/// </summary>
	private IEnumerator DownloadImage(string imageName, Action<bool> done){

		//read from resources if this is the first time
		if(PlayerPrefs.GetInt("FirstTimeMoreGames") == 0){
			var path = "_MoreGames/_ActiveDir/" + imageName;
			// Loaded by name from Resources/_MoreGames/_ActiveDir; a missing texture leaves t
			// null, so EncodeToPNG throws.
			Texture2D t = (Texture2D)Resources.Load(path);
			var bytes = t.EncodeToPNG();
			imageByteList.Add(bytes);
			imageNameList.Add(imageName);
			done(true);
			yield return null;
		}
		//else if there is internet connection, read it from remote image
		else{
			// Names are stored without an extension, so a name abc fetches images/abc.png.
			WWW www = new WWW(APIUrl.MORE_GAMES_IMAGE_URL + imageName+".png");
			yield return www;
			
			if(www.error == null){
				var bytes = www.texture.EncodeToPNG();
				imageByteList.Add(bytes);
				imageNameList.Add(imageName);
				done(true);
			}
		}



	}

	/// <summary>
	/// Index 3 of a list entry holds the link that a game tile opens.
	/// </summary>
	public static string GetURL(JSONNode jsonNode){
		return (string)jsonNode[3];
	}


	#endregion

	#region IO

	/// <summary>
	/// Creates _MoreGames and _ActiveDir under the persistent path as needed, then writes
	/// &lt;name&gt;.png there, replacing any earlier file.
	/// </summary>
	private void Save(byte[] bytes, string fileName){
		//create if folder does not exist in the app
		if(!Directory.Exists(GetPath()+"_MoreGames/")){
			Directory.CreateDirectory(GetPath()+"_MoreGames");
			Directory.CreateDirectory(GetPath()+"_MoreGames/_ActiveDir");
		}else if(!Directory.Exists(GetPath()+"_MoreGames/_ActiveDir/")){
			Directory.CreateDirectory(GetPath()+"_MoreGames/_ActiveDir");
		}
		//save each image in this folder
		File.WriteAllBytes(GetPath()+"_MoreGames/_ActiveDir/"+fileName+".png", bytes);
	}
	/// <summary>
	/// The JSON text sits directly in _MoreGames, beside the _ActiveDir image folder.
	/// </summary>
	private void Save(string fileName, string contents){
		if(!Directory.Exists(GetPath()+"_MoreGames")){
			Directory.CreateDirectory(GetPath()+"_MoreGames");
		}
		File.WriteAllText(GetPath()+"_MoreGames/"+fileName, contents);
	}


	/// <summary>
	/// Reads the games.json that Start saved in the persistent path, not a Resources asset; it
	/// throws if no update has been saved yet.
	/// </summary>
	public static string GetJSONFromResources(){
		return File.ReadAllText(GetPath()+"_MoreGames/games.json");
	}

	#endregion

	#region Remote_Data


	private IEnumerator GetJSONFromRemote(Action<string> jsonData){
		WWW www = new WWW(APIUrl.MORE_GAMES_URL);
		yield return www;
		jsonData(www.text);
	}




	#endregion

	#region Utilities

	/// <summary>
	/// Expects the file name with its extension; Texture2D.LoadImage resizes the 1x1 texture to the
	/// decoded image.
	/// </summary>
	public static Texture2D LoadImage(string imageName){
		var bytes = File.ReadAllBytes(GetPath()+"_MoreGames/_ActiveDir/"+imageName);
		var t = new Texture2D(1,1);
		t.LoadImage(bytes);
		return t;
	}




	public static string GetPath(){
		// The trailing slash lets callers append relative paths directly.
		return Application.persistentDataPath+"/";
	}
	#endregion
}
