/*
 * Holds the game's AudioSources and an on/off sound setting saved in PlayerPrefs under "isSound".
 * Awake puts the first instance in Instance. Start saves 1 if no setting exists yet, then
 * CheckSound copies the saved setting into the static isSound and starts or stops the background
 * loop. The toggles flip both the flag and the saved value, and the Play methods check the saved
 * value before playing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour {

    const string IS_SOUND = "isSound";

    public static SoundManager Instance = null;
    public AudioSource buttonSound;
    public AudioSource scoreCollect;
    public AudioSource giveStar;
    public AudioSource shootSound;
    public AudioSource explodeSound;
    public AudioSource bgSound;
    public AudioSource smash;
    public AudioSource movingBar;
    public AudioSource bonusPoint;
    public AudioSource keyCollect;
    public AudioSource doorOpen;
    public AudioSource doorClose;
    public AudioSource charFail;
    public AudioSource charUnlock;

    public Sprite soundOnSprite;
    public Sprite soundOffSprite;

    /// <summary>
    /// Static, so all instances share it; it matches the saved setting after CheckSound or a
    /// toggle.
    /// </summary>
    public static bool isSound;

    private void Awake()
    {
        // Later instances leave Instance unchanged and are not destroyed here.
        if(Instance == null)
        {
            Instance = this;
        }
    }

    void Start () {

        if (!PlayerPrefs.HasKey(IS_SOUND))
        {
            PlayerPrefs.SetInt(IS_SOUND, 1);
        }

        CheckSound();

    }

    public void CheckSound()
    {
        if (PlayerPrefs.GetInt(IS_SOUND) == 1)
        {
            isSound = true;
            PlayBGSound();
        }
        else
        {
            isSound = false;

            if (bgSound)
            {
                bgSound.Stop();
            }
        }
    }

    /// <summary>
    /// Checks isPlaying so that calling it again does not restart the loop from the beginning.
    /// </summary>
    public void PlayBGSound()
    {
        if (bgSound)
        {
            if (!bgSound.isPlaying)
                bgSound.Play();
        }
    }

    /// <summary>
    /// Passes the new state to the callback. The background source is not started or stopped here;
    /// CheckSound does that.
    /// </summary>
    public void ToggleSound(Action<bool> isSoundOn)
    {
        if (isSound)
        {
            isSound = false;
            PlayerPrefs.SetInt(IS_SOUND, 0);
            isSoundOn(false);
        }
        else
        {
            isSound = true;
            PlayerPrefs.SetInt(IS_SOUND, 1);
            isSoundOn(true);
        }

    }

    /// <summary>
    /// Checks the saved setting, not isSound. Some of these methods play this object's source,
    /// others the one on Instance.
    /// </summary>
    public void PlayButtonSound()
    {
        if (PlayerPrefs.GetInt(IS_SOUND) == 1)
        {
            buttonSound.Play();
        }
    }

    public void PlayScoreSound()
    {
        if (PlayerPrefs.GetInt(IS_SOUND) == 1)
        {
            Instance.scoreCollect.Play();
        }
    }

    public void PlayKeyCollectSound()
    {
        if (PlayerPrefs.GetInt(IS_SOUND) == 1)
        {
            Instance.keyCollect.Play();
        }
    }

    public void PlaySmashSound()
    {
        if (PlayerPrefs.GetInt(IS_SOUND) == 1)
        {
            Instance.smash.Play();
        }
    }

    public void PlayExplodeSound()
    {
        if (PlayerPrefs.GetInt(IS_SOUND) == 1)
        {
           Instance.explodeSound.Play();
        }
    }

    public void PlayDoorCloseSound()
    {
        if (PlayerPrefs.GetInt(IS_SOUND) == 1)
        {
            Instance.doorClose.Play();
        }
    }

    public void PlayDoorOpenSound()
    {
        if (PlayerPrefs.GetInt(IS_SOUND) == 1)
        {
            Instance.doorOpen.Play();
        }
    }

    public void PlayShootSound()
    {
        if (PlayerPrefs.GetInt(IS_SOUND) == 1)
        {
            shootSound.Play();
        }
    }

    /// <summary>
    /// Makes the same flip as the callback version and returns the new state.
    /// </summary>
    public bool ToggleSound(bool isSoundOn)
    {
        if (isSound)
        {
            isSound = false;
            PlayerPrefs.SetInt(IS_SOUND, 0);

            return isSound;
        }
        else
        {
            isSound = true;
            PlayerPrefs.SetInt(IS_SOUND, 1);

            return isSound;
        }
    }

    /// <summary>
    /// Plays only when both the static flag and the saved setting are on.
    /// </summary>
    public void PlaySound(AudioSource audio)
    {
        if (isSound && PlayerPrefs.GetInt(IS_SOUND) == 1)
        {
            audio.Play();
        }
    }
}
