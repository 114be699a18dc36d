/*
 * Shows or hides a panel by activating or deactivating its transform's game object.
 */
using UnityEngine;
using FairyGUI;

public class PanelBase
{
    public Transform transform;
    public virtual void Show(bool b)
    {
        transform.gameObject.SetActive(b);
    }
}
