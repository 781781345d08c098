/*
 * Pause menu buttons: resume through Manage, exit to the menu with time running again, and toggle
 * sound while showing the matching on or off button.
 */
using UnityEngine;

public class PauseButtons : MonoBehaviour
{

    public GameObject soundOnButton;
    public GameObject soundOffButton;

    bool isAlive;

    void Start()
    {
        bool isSound = true;
        // Sound defaults to on and is saved as 1 the first time; any nonzero stored value reads as
        // on.
        if (PlayerPrefs.HasKey("isSound"))
        {
            isSound = PlayerPrefs.GetInt("isSound") != 0;
        }
        else
        {
            PlayerPrefs.SetInt("isSound", 1);
        }

        soundOnButton.gameObject.SetActive(isSound);
        soundOffButton.gameObject.SetActive(!isSound);

    }

    public void ExitPressed()
    {
        // Restores the time scale first, because pausing set it to 0.
        Time.timeScale = 1f;
        GlobalData.isInTutorial = false;
		Navigation.Instance.LoadLevel(GlobalData.LVL_MENU);
    }

    public void DoResume()
    {
        Manage.Instance.DoResume();
    }





    public void SoundOn()
    {
    }

    public void SoundOff()
    {
    }


    public void ToggleAudio()
    {
        // The new state from SoundManager drives which button is shown and whether a click sound
        // plays.
        bool isSound = SoundManager.Instance.ToggleSound(SoundManager.isSound);
        SoundManager.Instance.CheckSound();
        soundOnButton.gameObject.SetActive(isSound);
        soundOffButton.gameObject.SetActive(!isSound);

        if (isSound)
        {
            PlaySound();
        }
    }

    public void PlaySound()
    {
        SoundManager.Instance.PlaySound(SoundManager.Instance.buttonSound);

    }

}
