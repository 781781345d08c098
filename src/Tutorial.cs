/*
 * Shows the tutorial text and its OK button only if GlobalData.isInTutorial is set at Start; later
 * changes are not picked up.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour 
{
    public GameObject text;
    public GameObject ok;

    void Start () 
    {
        if (GlobalData.isInTutorial)
        {
            text.SetActive(true);
            ok.SetActive(true);
        }
        else
        { 
            text.SetActive(false);
            ok.SetActive(false);
        }
    }

    void Update () 
    {
	
	}
}
