using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The character shop page; its entries are the PlayerInfo objects below it.
/// </summary>
public class PurchasePage : MonoBehaviour
{
    public static List<GameObject> players = new List<GameObject>();

    /// <summary>
    /// Shows whether each entry is owned and marks the selected one (the first character while
    /// none is saved).
    /// </summary>
    void Start()
    {
        players.Clear();
        string selected = PlayerPrefs.GetString(PlayerPurchaseManager.KEY_PLAYER, IStore.FIRST_CHARACTER);
        foreach (PlayerInfo p in GetComponentsInChildren<PlayerInfo>(true))
        {
            players.Add(p.gameObject);
            SetPlayerStatus(p, IStore.IsPurchased(p.gameObject.name));
            p.bg.sprite = p.gameObject.name == selected ? p.selectedSprite : p.deslectedSprite;
        }
    }

    /// <summary>
    /// An owned character shows its image; a locked one shows its lock and price instead.
    /// </summary>
    public static void SetPlayerStatus(PlayerInfo playerInfo, bool unlocked)
    {
        playerInfo.itemImage.SetActive(unlocked);
        playerInfo.lockedItemImage.SetActive(!unlocked);
        playerInfo.price.SetActive(!unlocked);
    }
}
