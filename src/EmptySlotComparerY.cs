/*
 * Sorts slots by anchored y with the highest first; slots within 100 units of each other
 * vertically count as equal.
 */
using System.Collections;
using System.Collections.Generic;

public class EmptySlotComparerY : IComparer<EmptySlot>
{
    public int Compare(EmptySlot x, EmptySlot y)
    {
        float step = 100f;

        float distance = y.RectTransform.anchoredPosition.y - x.RectTransform.anchoredPosition.y;

        // Example: x at 0 and y at 50 give a distance of 50, which is inside the step, so they
        // compare equal.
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
