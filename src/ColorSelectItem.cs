/*
 * One color swatch in a color picker. setData stores the ID, price and lock state and tints the
 * image. A click reports the ID, lock state and the item itself through doChangeColor, so the
 * owner can select the color or offer it for purchase and later call showAsUnlock.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using BelvoTix;

public class ColorSelectItem : MonoBehaviourBase
{

    public Text priceText;
    public Image colorImage;
    public GameObject lockPanel;

    int colorId;
    int colorPrice;
    bool isUnLocked;
    public Action<int,bool,ColorSelectItem> doChangeColor;

    void Start()
    {
        // Replaces the inspector reference with this object's own Image. A setData call made
        // before Start tints the inspector-assigned image instead.
        colorImage = GetComponent<Image>();
    }

    public void setData(int colorId, string hexColor, int price,bool isUnLocked=false)
    {
        this.isUnLocked = isUnLocked;
        this.colorId = colorId;
        colorPrice = price;
        colorImage.color = ColorUtils.hexToColor(hexColor);
        if (isUnLocked)
        {
            lockPanel.SetActive(false);
        }
        else
        {
            // The price is written only for locked colors, because the lock overlay is the only
            // place it appears.
            priceText.text = price.ToString();
            lockPanel.SetActive(true);
        }
    }

    public void onButtonClick()
    {
        playSoundEffect("sound-ui-opera");
        if (doChangeColor!=null)
        {
            doChangeColor(colorId,isUnLocked,this);
        }
    }

    public void showAsUnlock()
    {
        lockPanel.SetActive(false);
        isUnLocked = true;
    }
}
