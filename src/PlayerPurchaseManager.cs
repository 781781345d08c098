/*
 * Restores and saves which character the player uses, keyed by GameObject name under KEY_PLAYER in
 * PlayerPrefs. On Start the first instance becomes Instance, defaults the key to
 * IStore.FIRST_CHARACTER and applies the matching entry of purchasableItems to Manage. It also
 * draws a random unowned character for BonusCurrency.UnlockCharacter and turns on the unlock
 * button when one can be bought.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerPurchaseManager : MonoBehaviour
{
    public static PlayerPurchaseManager Instance;
    public GameObject playerCharacterHolder;
    public GameObject[] purchasableItems;
    public const string KEY_PLAYER = "keyPlayer";
    List<int> randomCharacterUniquelist = new List<int>();

    void Awake()
    {
    }

    void Start()
    {
        // Instance is set in Start, not Awake, so components reading it during their own Awake
        // still see null.
        if (Instance == null)
        {
            Instance = this;
            string lastPlayerKey = PlayerPrefs.GetString(KEY_PLAYER);

            if (lastPlayerKey == string.Empty)
            {
                PlayerPrefs.SetString(KEY_PLAYER, IStore.FIRST_CHARACTER);
            }
            GetLastSelectedPlayer();
        }
    }

    public void GetLastSelectedPlayer()
    {
        string lastPlayerKey = PlayerPrefs.GetString(KEY_PLAYER);

        if (lastPlayerKey != string.Empty)
        {
            // Linear search by name; with no match, Manage keeps its current values.
            for (int i = 0; i < purchasableItems.Length; i++)
            {
                GameObject g = purchasableItems[i];
                if (lastPlayerKey == g.name)
                {
                    PlayerInfo p = g.GetComponent<PlayerInfo>();
                    Manage.currSprite = p.itemImage.GetComponent<Image>().sprite;
                    Manage.bgColor = p.bgColor;
                    Manage.bgColor.a = 1;
                    Manage.levelColor = p.levelColor;
                    Manage.levelColor.a = 1;
                    Manage.barColor = p.barColor;
                    Manage.barColor.a = 1;
                    SelectPlayer(p);
                    break;
                }
            }
        }
    }

    public void UnlockRandomCharacter()
    {
        bool isUnlocked = false;

        while (!isUnlocked)
        {
            // Repeats draws until one lands on an unowned item other than index 0, so index 0 is
            // never granted this way.
            int rand = GameBehaviour.UniqueRandomNumber(purchasableItems.Length, randomCharacterUniquelist);
            GameObject g = purchasableItems[rand];
            if (!IStore.IsPurchased(g.name)&&rand != 0)
            {
                BonusCurrency.Instance.UnlockCharacter(g);
                isUnlocked = true;
                Debug.Log(rand);
                break;
                
            }
        }
    }

    /// <summary>
    /// Only saves the name; callers copy the sprite and colours into Manage themselves.
    /// </summary>
    public static void SelectPlayer(PlayerInfo playerInfo)
    {
        PlayerPrefs.SetString(PlayerPurchaseManager.KEY_PLAYER, playerInfo.gameObject.name);
    }

    public void CheckToShowPlayer()
    {
        // Never hides the button; it only turns it on when both conditions hold and
        // BonusCurrency.Instance exists.
        if (IStore.GetBalance("vc") >= 100 && IsCharactersAvailable())
        {
            if (BonusCurrency.Instance)
            {
                BonusCurrency.Instance.unlockCharacterButton.SetActive(true);
            }
        }
    }

    bool IsCharactersAvailable()
    {
        // Counts every entry, index 0 included, that IStore reports as unpurchased.
        for (int i = 0; i < purchasableItems.Length; i++)
        {
            GameObject g = purchasableItems[i];
            if (!IStore.IsPurchased(g.name))
            {
                return true;
            }
        }

        return false;
    }

}
