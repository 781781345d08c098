/*
 * Loads one language's text table from a Resources text asset into a dictionary and serves lookups
 * by key. The first instance becomes a persistent singleton. On Awake it picks the saved language;
 * if none is saved, it uses the device language when its SystemLanguage name matches one of the 21
 * supported names, and otherwise English. Each table line is key,value, split at the first comma.
 * UILocalization reads strings through GetTextValue.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq.Expressions;
using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

	public class Localize : MonoBehaviour {

		#region Properties

		/// <summary>
		/// These names double as PlayerPrefs values and as Resources file names, so German loads
		/// Languages/German.
		/// </summary>
		public enum Languages {English, Chinese, Portuguese, Indonesian, Korean, Italian, Dutch, German, Urdu, Japanese, Spanish, Swedish, Russian, Hebrew, Turkish, Vietnamese, Arabic, Romanian, Polish, Greek, French}

	private const string LANGUAGE_KEY = "LOCALIZE_KEY";
	/// <summary>
	/// Names both the Resources table and the .csv path used by GetPath.
	/// </summary>
	public static string currentLanguage = Languages.English.ToString();
	public static Localize Instance;
	/// <summary>
	/// Set on the first Init so the language is chosen and parsed once per instance.
	/// </summary>
	private bool isSaved = false;

	/// <summary>
	/// Used only to check the device language in GetAvailableLanguage.
	/// </summary>
	private List<string> availableLanguages = new List<string>();
	/// <summary>
	/// Rows collected by SaveDefaultLanguage, each a two-element array of field name and value.
	/// </summary>
	private List<string[]> keyValuePair = new List<string[]>();
	/// <summary>
	/// Key-to-text map for currentLanguage, rebuilt by each ChangeLanguage.
	/// </summary>
	private Dictionary<string,string> currentLanguageKeyPair= new Dictionary<string,string>();

		#endregion

		#region Mono_methods

		private void Awake(){
			Init();
		}	
	#endregion

	#region Init

	/// <summary>
	/// InitAvailableLanguages must run before GetAvailableLanguage checks the device language. A
	/// second Localize, such as one from reloading its scene, is destroyed.
	/// </summary>
	private void Init(){
		if(Localize.Instance == null){
			InitAvailableLanguages();
			DontDestroyOnLoad(gameObject);
			Instance = this;
			//check if saved first
			if(!isSaved){
				isSaved = true;
				// GetString returns an empty string for a missing key, so empty means no language
				// has been stored yet.
				currentLanguage = PlayerPrefs.GetString(LANGUAGE_KEY) == string.Empty ? GetAvailableLanguage() :  PlayerPrefs.GetString(LANGUAGE_KEY);
				ChangeLanguage(currentLanguage);
			}
		}else Destroy (gameObject);
	}

	/// <summary>
	/// Only a device language whose SystemLanguage name exactly matches a Languages entry is used.
	/// </summary>
	private string GetAvailableLanguage(){
		//check if the availableLanguages contains systemLanguage, if not return default English 
		return availableLanguages.Contains(Application.systemLanguage.ToString()) ? Application.systemLanguage.ToString() : Languages.English.ToString();
	}

		/// <summary>
		/// Adds the 21 names in enum order; a new Languages value must also be added here to be
		/// picked from the device.
		/// </summary>
		private void InitAvailableLanguages(){
		//add all language enum
		availableLanguages.Add(Languages.English.ToString());
		availableLanguages.Add(Languages.Chinese.ToString());
		availableLanguages.Add(Languages.Portuguese.ToString());
		availableLanguages.Add(Languages.Indonesian.ToString());
		availableLanguages.Add(Languages.Korean.ToString());
		availableLanguages.Add(Languages.Italian.ToString());
		availableLanguages.Add(Languages.Dutch.ToString());
		availableLanguages.Add(Languages.German.ToString());
		availableLanguages.Add(Languages.Urdu.ToString());
		availableLanguages.Add(Languages.Japanese.ToString());
		availableLanguages.Add(Languages.Spanish.ToString());
		availableLanguages.Add(Languages.Swedish.ToString());
		availableLanguages.Add(Languages.Russian.ToString());
		availableLanguages.Add(Languages.Hebrew.ToString());
		availableLanguages.Add(Languages.Turkish.ToString());
		availableLanguages.Add(Languages.Vietnamese.ToString());
		availableLanguages.Add(Languages.Arabic.ToString());
		availableLanguages.Add(Languages.Romanian.ToString());
		availableLanguages .Add(Languages.Polish.ToString());
		availableLanguages.Add(Languages.Greek.ToString());
		availableLanguages.Add(Languages.French.ToString());
	}

	//save the file in .csv format: key + value string
	private void SaveDefaultLanguage(){

		// Reads every public field of Messages by reflection: the field name becomes the key and
		// its current value the text.
		for( int i = 0; i < typeof(Messages).GetFields().Length; i++){
			FieldInfo info = typeof(Messages).GetFields()[i];
			string[] kp = new string[2];

			kp[0] = info.Name;
			kp[1] = info.GetValue(null).ToString();

			keyValuePair.Add(kp);
		}

		var separator = ",";
			
		var stringBuilder = new StringBuilder();  
		for(int i = 0; i < keyValuePair.Count; i++)
		{
			// Joins each row as key,value with no quoting.
			stringBuilder.AppendLine(string.Join(separator,keyValuePair[i]));
		}
	
		string filePath = GetPath() ;
		// Writes to <persistent path>/<currentLanguage>.csv, replacing any existing file.
		StreamWriter writer = File.CreateText(filePath);  
		writer.WriteLine(stringBuilder);  
		writer.Close(); 

		// Reloads the dictionary from the Resources table, not from the file just written.
		ChangeLanguage(currentLanguage);
	}

	//parse the key and value into dictionary
	public void ChangeLanguage(string languageKey){

		// Clearing first stops keys that are absent from the new table from surviving from the old
		// one.
		currentLanguageKeyPair.Clear();
		currentLanguage = languageKey;
		// Stored so that Init picks this language on the next launch.
		PlayerPrefs.SetString(LANGUAGE_KEY, currentLanguage);
		
		// A missing asset for currentLanguage makes the cast give null and .text throw here.
		//split the file into keyValuePair[]
		string[] keyValuePair = GetAllText().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

		// keyValuePair here is the local array of lines, which hides the field of the same name.
		for(int i = 0; i<keyValuePair.Length; i++){

			//split the single line into key and value
			string data = keyValuePair[i];
			// The limit of 2 keeps later commas in the value, so hi,a,b gives key hi and value
			// a,b.
			string[] keyValue = data.Split(new char[]{',' }, 2);

			//add the key and value into dictionary 
			try{
				// A line with no comma gives one element and is skipped through the caught
				// exception; a duplicate key throws ArgumentException, which is not caught.
				currentLanguageKeyPair.Add(keyValue[0], keyValue[1]);
			}
			catch(System.IndexOutOfRangeException exception){
				Console.Write(exception);
			}

		}
	}

	public string GetTextWithVariableKey(string key){
		Debug.Log(key);
		// Throws KeyNotFoundException for an unknown key, unlike GetTextValue.
		return currentLanguageKeyPair[key];
	}

	public string GetTextValue(string key){
		// Returns an empty string for an unknown key, which UILocalization takes as a sign to keep
		// the existing text.
		return currentLanguageKeyPair.ContainsKey(key) ? currentLanguageKeyPair[key] : string.Empty;
	}



	// Some helper functions to make it easier to get the member name
	public static string GetVariablesName(string variable, [CallerArgumentExpression("variable")] string expression = "") { 
		
		// Uses the argument's source expression rather than its value, so Messages.ok gives ok.
		return expression.Substring(expression.LastIndexOf('.') + 1); 
	
	}

	public static string GetMemberName<T>(Expression<Func<T>> memberExpression){
		// Works only when the lambda body is a plain member access such as () => Messages.ok; any
		// other body fails this cast.
		MemberExpression expressionBody = (MemberExpression)memberExpression.Body;
		return expressionBody.Member.Name;
	}


	#endregion

	#region FileReadingWriting

	private string GetAllText(){
		// Depends on currentLanguage being set before the call.
		return ((TextAsset)Resources.Load("Languages/"+currentLanguage)).text;
	}

	private string GetPath(){
		return Application.persistentDataPath + "/" + currentLanguage + ".csv";
	}
	#endregion
}
