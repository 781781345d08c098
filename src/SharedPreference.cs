/*
 * Static wrappers over PlayerPrefs; bools are stored as the ints 1 and 0.
 */
using UnityEngine;

public class SharedPreference : MonoBehaviour {

    public static void SetValue(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static void SetValue(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void SetValue(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static void SetBool(string key, bool isTrue)
    {
        if (isTrue)
        {
            PlayerPrefs.SetInt(key, 1);
        }
        else {
            PlayerPrefs.SetInt(key, 0);
        }
    }

    /// <summary>
    /// Only a stored 1 reads as true. A missing key reads as 0, so it gives false.
    /// </summary>
    public static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key) == 1;
    }

    /// <summary>
    /// Returns 0 for a key that was never set.
    /// </summary>
    public static int GetValue(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

}
