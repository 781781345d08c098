/*
 * Keeps a newScore reference; Start is empty and ShowMessage only waits one second.
 */
using UnityEngine;
using System.Collections;

public class NewScore : MonoBehaviour
{
    public GameObject newScore;

    void Start()
    {

    }

    IEnumerator ShowMessage()
    {
        yield return new WaitForSeconds(1);

    }
}
