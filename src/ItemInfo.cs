/*
 * Holds inspector references for a shop item's sprites, background, price and locked image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemInfo : MonoBehaviour
{
    public GameObject mainSprite;
    public Image bg;
    public GameObject itemImage;
    public GameObject price;
    public GameObject lockedItemImage;
}
