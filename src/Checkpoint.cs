/*
 * Entering this module makes its location the entering player's spawn point.
 */
using UnityEngine;
using UnityEngine.Events;

public class Checkpoint : Module
{
    public override void OnCursorEnter(Player cursor)
    {
        base.OnCursorEnter(cursor);
		cursor.spawnLocation = location;
    }
}
