/*
 * Moves UI selection to toSelect one frame after this object is enabled. It restores whatever was
 * selected before when the object is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class SelectOnEnable : MonoBehaviour
{
    public Selectable toSelect;

    GameObject lastSelected;

    private void OnEnable()
    {
        lastSelected = EventSystem.current.currentSelectedGameObject;
        StartCoroutine(MoveCursor());
    }

    IEnumerator MoveCursor()
    {
        // Waits a frame so the selection is set after the rest of the enabling work in that frame.
        yield return null;
        // Clearing first makes the selection change take effect even when toSelect is already
        // selected.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(toSelect.gameObject);
    }

    private void OnDisable()
    {
        EventSystem.current.SetSelectedGameObject(lastSelected);
    }
}
