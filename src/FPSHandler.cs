/*
 * Asks Unity to run at 60 frames per second from Awake.
 */
using UnityEngine;

public class FPSHandler : MonoBehaviour {

    void Awake()
    {
        Application.targetFrameRate = 60;
    }
}
