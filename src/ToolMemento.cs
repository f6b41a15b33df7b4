/*
 * Asset listing disabled tool ids. `IsDisabled` builds a hash set from `disabledIds` on its first
 * call and then answers membership from that set.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToolMemento : ScriptableObject
{
    private HashSet<int> table;

    public List<int> disabledIds = new List<int>();

    public bool IsDisabled(int id)
    {
        if (table == null)
        {
            // Built once, so changes to `disabledIds` after the first call are not seen.
            table = new HashSet<int>();

            foreach (var disabledId in disabledIds)
            {
                table.Add(disabledId);
            }
        }

        return table.Contains(id);
    }
}
