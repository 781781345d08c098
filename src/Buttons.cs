using UnityEngine;

/// <summary>
/// Raises the menu's button events; the play button calls PlayButtonPressedEvent.
/// </summary>
public class Buttons : MonoBehaviour
{
    public delegate void PlayButtonPressed();
    public static event PlayButtonPressed playButtonPressed;

    public void PlayButtonPressedEvent()
    {
        if (playButtonPressed != null) { playButtonPressed(); }
    }
}
