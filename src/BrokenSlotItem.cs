/*
 * Places a broken-slot marker under a slot, registering it as that slot's item and flagging the
 * slot as broken.
 */
using UnityEngine;

public class BrokenSlotItem : SlotItem
{
    public void Init(EmptySlot parentSlot)
    {
        transform.SetParent(parentSlot.transform);
        ParentSlot = parentSlot;
        ParentSlot.Item = this;
        IndexSlot = ParentSlot.Index;
        transform.localScale = Vector3.one;
        ParentSlot.IsBroken = true;
    }
}
