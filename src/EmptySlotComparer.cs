/*
 * Orders slots row by row: by IndexY ascending, then by IndexX within the same row.
 */
using System.Collections;
using System.Collections.Generic;

public class EmptySlotComparer : IComparer<EmptySlot>
{
    public int Compare(EmptySlot x, EmptySlot y)
    {
        int result = x.IndexY.CompareTo(y.IndexY);
        if (result == 0)
        {
            result = x.IndexX.CompareTo(y.IndexX);
        }
        return result;
    }
}
