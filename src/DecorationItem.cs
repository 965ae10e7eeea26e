/*
 * One decoration choice with a preview image and a lock overlay. setData loads the preview sprite
 * and lock state. toggleLock shows the price overlay for locked items. When the toggle changes,
 * unlocked items show or hide their selection highlight, and on selection the item reports its ID,
 * lock state and itself to onItemSelected.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DecorationItem : MonoBehaviour
{

    public Image previewImage;
    public Text priceText;
    public GameObject lockPanel;
    public Image selectedImage;
    public Text txtAttribute;

    bool isUnlocked;


    public DecorationData data;

    public Action<int,bool,DecorationItem> onItemSelected;

    public void setAsUnlock()
    {
        isUnlocked = true;
        lockPanel.SetActive(false);
        toggleLock();
    }

    public void setData(DecorationData data,bool isUnlocked=false)
    {
        this.data = data;
        previewImage.sprite = Resources.Load<Sprite>(data.Image);
        this.isUnlocked = isUnlocked;
        toggleLock();
    }


    /// <summary>
    /// Requires data to be set when the item is locked, because it reads data.Price.
    /// </summary>
    public void toggleLock()
    {
        if (isUnlocked)
        {
            lockPanel.SetActive(false);
        }
        else
        {
            priceText.text = data.Price.ToString();
            lockPanel.SetActive(true);
        }
    }


    public void onToggleValueChange(bool selected)
    {
        // Locked items never show the highlight. Deselecting an unlocked item hides it.
        if (isUnlocked)
        {
            selectedImage.gameObject.SetActive(selected);
        }

        if (selected && onItemSelected!= null)
        {
            // Reports -1 when no data has been set.
            int id = data != null ? data.ID : -1;
            onItemSelected(id, isUnlocked,this);
        }
    }

}
