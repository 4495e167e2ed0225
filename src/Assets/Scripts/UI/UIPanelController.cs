/*
 * Shows a panel while temporarily hiding other objects, then restores them on close. Show records
 * each HideObjects entry's active state and Close reactivates only those that were active, so Show
 * must come first.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPanelController : MonoBehaviour
{
    private Dictionary<GameObject, bool> tempDataForHideObjects = new Dictionary<GameObject, bool>();

    public GameObject[] DisableObjects;
    public GameObject[] HideObjects;

    public virtual void Start()
    {
        this.Disable();
    }

    public void Show()
    {
        foreach (var disableObject in DisableObjects)
        {
            disableObject.SetActive(false);
        }

        // The record is rebuilt on every Show, and a duplicate entry in HideObjects makes Add
        // throw.
        tempDataForHideObjects.Clear();
        foreach (var hideObject in HideObjects)
        {
            tempDataForHideObjects.Add(hideObject, hideObject.activeSelf);
            if (hideObject.activeSelf)
                hideObject.SetActive(false);
        }

        this.Enable();

        OnShown();
    }

    protected virtual void OnShown()
    {
    }

    public void Close()
    {
        OnClosing();

        this.Disable();
        // DisableObjects are not turned back on here, only hide objects that were active when
        // shown.
        foreach (var key in tempDataForHideObjects.Keys)
        {
            if (tempDataForHideObjects[key])
            {
                key.SetActive(true);
            }
        }
    }

    protected virtual void OnClosing()
    {
    }
}
