/*
 * Snaps a teleporter and its exit object onto the left or right edge of the screen.
 */
using UnityEngine;

public class Teleporter : MonoBehaviour 
{
    public GameObject exit;

	private void Start () 
    {
        ResetPos();
	}
	
    /// <summary>
    /// The side comes from the sign of world x: x = -2.3 goes to the left edge, and x of 0 or more
    /// to the right. Only x changes, because y and z are put back after ScreenToWorldPoint. Start
    /// calls this once, so a later change in screen size needs another call.
    /// </summary>
    public void ResetPos()
    {
        if (transform.position.x < 0)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height * 0.5f, 0));
            pos.y = transform.position.y;
            pos.z = transform.position.z;
            transform.position = pos;
        }
        else
        {
            Vector3 pos1 = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height * 0.5f, 0));
            pos1.y = transform.position.y;
            pos1.z = transform.position.z;
            transform.position = pos1;
        }


        if (exit.transform.position.x < 0)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height * 0.5f, 0));
            pos.y = exit.transform.position.y;
            pos.z = exit.transform.position.z;
            exit.transform.position = pos;
        }
        else
        {
            Vector3 pos1 = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height * 0.5f, 0));
            pos1.y = exit.transform.position.y;
            pos1.z = exit.transform.position.z;
            exit.transform.position = pos1;
        }
    }

	void Update () 
    {
	
	}
}
