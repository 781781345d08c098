using UnityEngine;

/// <summary>
/// The virtual-currency store: balances of "vc" and of owned items, kept in PlayerPrefs. An item is
/// owned when its balance is above 0; the first character, "char0", is owned from the start.
/// Real-money items (ids starting with ".", such as ".removead") are never bought with "vc".
/// </summary>
public class IStore
{
    public const int CHARACTER_PRICE = 100;
    public const string FIRST_CHARACTER = "char0";
    const string KEY_PREFIX = "IStore_";

    public static int GetBalance(string id)
    {
        return PlayerPrefs.GetInt(KEY_PREFIX + id);
    }

    public static void Give(string id, int amount)
    {
        PlayerPrefs.SetInt(KEY_PREFIX + id, GetBalance(id) + amount);
    }

    public static void Take(string id, int amount)
    {
        PlayerPrefs.SetInt(KEY_PREFIX + id, GetBalance(id) - amount);
    }

    public static bool IsPurchased(string id)
    {
        return id == FIRST_CHARACTER || GetBalance(id) > 0;
    }

    /// <summary>
    /// Buys a character for CHARACTER_PRICE "vc"; callers check the balance first.
    /// </summary>
    public static void Buy(string id)
    {
        if (id.StartsWith("."))
        {
            return;
        }
        Take("vc", CHARACTER_PRICE);
        Give(id, 1);
    }
}
