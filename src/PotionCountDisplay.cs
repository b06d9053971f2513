/*
 * Shows the player's potion count as a row of child images, white for held and black for empty. It
 * briefly punch-scales the slot that changed. The image list is collected lazily on the first
 * SetPotionCount, which also shows three slots by default.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class PotionCountDisplay : MonoBehaviour
{
    Image[] potions;
    int currentPotion;

    void Initialize()
    {
        // Passing true includes inactive children, so slots hidden by SetPotionMaxCount are still
        // collected.
        potions = GetComponentsInChildren<Image>(true);
        SetPotionMaxCount(3);
    }

    public void SetPotionCount(int newCount)
    {
        if (potions == null)
        {
            Initialize();
        }
        SetPotionColors(newCount);

        if (newCount == currentPotion)
        {
            return;
        }
        // Only one slot is punched: on a rise from 1 to 2 it is index 1, the newly filled slot; on
        // a fall from 2 to 1 it is also index 1, the emptied slot.
        if (newCount > currentPotion)
        {
            int punchedPotion = currentPotion;
            // DOKill(true) completes any running punch first, so the scale is reset before a new
            // one begins.
            potions[punchedPotion].transform.DOKill(true);
            potions[punchedPotion].transform.DOPunchScale(Vector3.one * 2, 0.25f, 1, 0.2f).OnComplete(() => potions[punchedPotion].transform.localScale = Vector3.one);
        }
        else if (newCount < currentPotion)
        {
            potions[newCount].transform.DOKill(true);
            potions[newCount].transform.DOPunchScale(Vector3.one * 2, 0.25f, 1, 0.2f).OnComplete(() => potions[newCount].transform.localScale = Vector3.one);
        }
        currentPotion = newCount;

    }

    /// <summary>
    /// Shows the first newCount slots and hides the rest; with 5 images and a count of 3, indices 3
    /// and 4 are hidden.
    /// </summary>
    public void SetPotionMaxCount(int newCount)
    {
        for (int i = 0; i < potions.Length; i++)
        {
            if (i < newCount)
            {
                potions[i].gameObject.SetActive(true);
            }
            else
            {
                potions[i].gameObject.SetActive(false);
            }
        }
    }

    void SetPotionColors(int newCount)
    {
        for (int i = 0; i < potions.Length; i++)
        {
            if (i < newCount)
            {
                potions[i].color = Color.white;
            }
            else
            {
                potions[i].color = Color.black;
            }
        }
    }
    

    
}
