/*
 * Sorts slots by anchored x with the rightmost first; slots within 100 units of each other
 * horizontally count as equal.
 */
using System.Collections;
using System.Collections.Generic;

public class EmptySlotComparerX : IComparer<EmptySlot>
{
    public int Compare(EmptySlot x, EmptySlot y)
    {
        float step = 100f;

        float distance = y.RectTransform.anchoredPosition.x - x.RectTransform.anchoredPosition.x;

        // Example: with x at 0 and y at 150, distance is 150, so x sorts after y.
        if (distance > step)
        {
            return 1;
        }
        else if (distance < -step)
        {
            return -1;
        }

        return 0;
    }
}
