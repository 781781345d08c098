/*
 * Backs one purchasable character entry. Selecting it deselects every entry in
 * PurchasePage.players, then applies the character if owned, buys it when at least 100 "vc" are
 * held, or raises onNotEnoughMoney. Applying copies the sprite and colours into Manage with alpha
 * forced to 1, and PlayerPurchaseManager.SelectPlayer saves the choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour
{
    public Sprite selectedSprite;
    public Sprite deslectedSprite;
    public Image bg;
    public GameObject playerParticle;
    public GameObject playerDestroyParticle;
    public SpriteRenderer playerMainSprite;
    public GameObject itemImage;
    public GameObject price;
    public GameObject lockedItemImage;
    public Color bgColor;
    public Color levelColor;
    public Color barColor;

    public delegate void OnNotEnoughMoney();
    public static event OnNotEnoughMoney onNotEnoughMoney;

    public void Select()
    {
        DeselectAll();
        Buy();
        // Set after Buy whatever its outcome, so an entry that could not be bought is still
        // highlighted.
        bg.sprite = selectedSprite;
    }

    public void DeselectAll()
    {
        for (int i = 0; i < PurchasePage.players.Count; i++)
        {
            PlayerInfo p = PurchasePage.players[i].GetComponent<PlayerInfo>();
            p.bg.sprite = p.deslectedSprite;
        }
    }

    /// <summary>
    /// Lets other code raise the same event Buy raises; does nothing when there are no subscribers.
    /// </summary>
    public static void NotEnoughMoneyEvent()
    {
        if (onNotEnoughMoney != null)
        {
            onNotEnoughMoney();
        }
    }

    void Buy()
    {
        if (IStore.IsPurchased(gameObject.name))
        {
            Manage.currSprite = itemImage.GetComponent<Image>().sprite;
            Manage.bgColor = bgColor;
            Manage.bgColor.a = 1;
            Manage.levelColor = levelColor;
            Manage.levelColor.a = 1;
            Manage.barColor = barColor;
            Manage.barColor.a = 1;
            PlayerPurchaseManager.SelectPlayer(this);
        }
        else if (IStore.GetBalance("vc")>=100)
        {
            IStore.Buy(gameObject.name);
            PlayerPurchaseManager.SelectPlayer(this);

            Manage.currSprite = itemImage.GetComponent<Image>().sprite;
            Manage.bgColor = bgColor;
            Manage.bgColor.a = 1;
            Manage.levelColor = levelColor;
            Manage.levelColor.a = 1;
            Manage.barColor = barColor;
            Manage.barColor.a = 1;
            PurchasePage.SetPlayerStatus(this, true);
            SoundManager.Instance.PlaySound(SoundManager.Instance.charUnlock);
        }
        else if(onNotEnoughMoney!=null)
        {
            SoundManager.Instance.PlaySound(SoundManager.Instance.charFail);
            onNotEnoughMoney();
        }
    }
}
