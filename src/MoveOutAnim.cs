/*
 * Slides its object 700 units left or right over 0.6 s, depending on moveLeft, each time the play
 * button event fires; it listens only while enabled, subscribing in OnEnable and unsubscribing in
 * OnDisable.
 */
using UnityEngine;
using System.Collections;

public class MoveOutAnim : MonoBehaviour
{
    public bool moveLeft;

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        Buttons.playButtonPressed += PlayButtonPressed;
    }

    void OnDisable()
    {
        Buttons.playButtonPressed -= PlayButtonPressed;
    }

    void PlayButtonPressed()
    {
        StartCoroutine(PlayAnim());
    }

    IEnumerator PlayAnim()
    {
        if (moveLeft)
        {
            yield return StartCoroutine(Action.Move(this.gameObject, transform.localPosition - Vector3.right * 700f, 0.6f));
            
        }
        else
        {
            yield return StartCoroutine(Action.Move(this.gameObject, transform.localPosition + Vector3.right * 700f, 0.6f));
            
        }
        
    }
}
