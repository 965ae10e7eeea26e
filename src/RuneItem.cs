/*
 * Rune slot view. A click calls onRuneClicked with its Index and itself, if a handler is set.
 * SetData shows one of three states: locked shows only the lock, unlocked with an image path loads
 * that sprite, and unlocked with a null or empty path shows the empty slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class RuneItem : MonoBehaviour
{
    public Image runeImage;
    public Image lockImage;
    public Image emptyImage;
    public System.Action<int, RuneItem> onRuneClicked;

    public int Index;

    public void onRuneItemClicked()
    {
        if (onRuneClicked != null)
        {
            onRuneClicked(Index, this);
        }


    }

    public void SetData(bool isUnlocked, string runeImagePath)
    {
        if (isUnlocked)
        {
            this.lockImage.gameObject.SetActive(false);
            if (!string.IsNullOrEmpty(runeImagePath))
            {
                this.emptyImage.gameObject.SetActive(false);
                this.runeImage.gameObject.SetActive(true);
                this.runeImage.sprite = Resources.Load<Sprite>(runeImagePath);

            }
            else
            {
                this.runeImage.gameObject.SetActive(false);
                this.emptyImage.gameObject.SetActive(true);
            }

        }
        else
        {
            this.lockImage.gameObject.SetActive(true);
            this.runeImage.gameObject.SetActive(false);
            this.emptyImage.gameObject.SetActive(false);
        }
    }
}
