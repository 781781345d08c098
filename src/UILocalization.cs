using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Replaces the Text on this object with the translation keyed by the object's name, once at Start.
/// </summary>
public class UILocalization : MonoBehaviour {

	#region Overridden_methods

	void Start () {
		// Leaves the editor text unchanged when no Localize instance exists or the key is unknown.
		if(Localize.Instance != null){
			//localize UI text, make sure to have the same gameobject name as the localize key value pair
			string localizeText = Localize.Instance.GetTextValue(gameObject.name);
			if(localizeText != string.Empty){
				gameObject.GetComponent<Text>().text = localizeText;
			}
		}
	}

	#endregion
}
