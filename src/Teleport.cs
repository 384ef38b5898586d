/*
 * When a cursor enters, any other active player already standing on the cursor's spawn location is
 * either flagged (if it is waiting) or moved off it with a sound. The cursor is then teleported to
 * that location, and a camera-facing particle is spawned for destroyIn seconds. Awake must run
 * first, because the particle's rotation uses the cached main camera.
 */
using System.Linq;
using UnityEngine;

public class Teleport : Module
{
    public AudioClip takingPlace;
    [Header("Looks")]
    public GameObject particle;
    public float destroyIn = 0.2f;

    private Camera mainCamera;

    public override void Awake()
    {
        base.Awake();

        mainCamera = Camera.main;
    }

    public override void OnCursorEnter(Player cursor)
    {
        base.OnCursorEnter(cursor);

        var targetLocation = cursor.spawnLocation;

        // Only one occupant is handled: the first other active player whose currentLocation
        // matches the spawn location.
        var otherPlayer = Player.activePlayers.FirstOrDefault(x =>
            x != cursor &&
            x.currentLocation == targetLocation);

        if (otherPlayer)
        {
            if (otherPlayer.wait)
            {
                otherPlayer.behareCollision = true;
            }
            else
            {
                if (takingPlace)
                {
                    Sonorize2D.Play(takingPlace, otherPlayer.transform.position, 1f);
                }

                // The occupant is sent back the way it came: IndexOfOther gives the index of its
                // lastLocation as seen from the spawn location, and that same index selects the
                // destination from order.
                var previousLocation = otherPlayer.lastLocation;
                var toPreviousIndex = targetLocation.IndexOfOther(previousLocation);
                otherPlayer.Move(toPreviousIndex, targetLocation.order[toPreviousIndex], true);
            }
        }

        cursor.TeleportTo(targetLocation);
        
        if(particle)
        {
            // The effect uses the camera's rotation so it faces the view, and is destroyed
            // destroyIn seconds after it is created.
            Destroy(Instantiate(particle, transform.position, mainCamera.transform.rotation), destroyIn);
        }

    }
}
