/*
 * Base class for slot items. Destroy frees the slot, which must be set, then hides and detaches
 * the object before destroying it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlotItem : MonoBehaviour {

    public int IndexSlot;
    public bool IsDestroyed;
    public EmptySlot ParentSlot;

    public virtual List<Result> Destroy()
    {
        IsDestroyed = true;
        ParentSlot.Item = null;
        transform.SetParent(null);
        gameObject.SetActive(false);
        Destroy(gameObject);
        return null;
    }
}
