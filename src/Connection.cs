/*
 * A node in a spatial graph. Its next array lists linked objects, and the direction and index
 * lookups are built from it on first use and then cached. The node also holds the set of
 * attachments that Attachment keeps in sync, and in the editor it draws each link as an offset
 * arrow.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Connection : MonoBehaviour
{
    [System.NonSerialized] public Quadrant quadrant;
    public GameObject[] next;
    Connection[] connections;
    int[] nextDirection;

    HashSet<Attachment> attachments = new HashSet<Attachment>();


    public IEnumerable<Attachment> Attachments {
        get { 
            foreach (var a in attachments) {
                yield return a;
            }
        }
    }

    /// <summary>
    /// Index 0 is the first neighbour more than 0.25 units above, 1 left, 2 right and 3 below; a
    /// direction with no such neighbour gives -1. The cache is not rebuilt if next or positions
    /// change later.
    /// </summary>
    public int FindNextConnectionIndex(int direction) {
        if (nextDirection == null) {
            Vector3 pos = transform.position;
            nextDirection = new int[4];
            nextDirection[0] = System.Array.FindIndex(next, a => (a.transform.position - pos).y > 0.25f);
            nextDirection[1] = System.Array.FindIndex(next, a => (a.transform.position - pos).x < -0.25f);
            nextDirection[2] = System.Array.FindIndex(next, a => (a.transform.position - pos).x > 0.25f);
            nextDirection[3] = System.Array.FindIndex(next, a => (a.transform.position - pos).y < -0.25f);
        }
        return nextDirection[direction];
    }

    /// <summary>
    /// Takes an index from FindNextConnectionIndex; passing -1 makes the array access throw.
    /// </summary>
    public Connection NextConnectionAtIndex(int index) {
        if (connections == null) {
            connections = next.Select(x => x.GetComponent<Connection>()).ToArray();
        }
        return connections[index];
    }

    public bool RemoveAttachment(Attachment a) {
        return attachments.Remove(a);
    }

    public bool AddAttachment(Attachment a) {
        return attachments.Add(a);
    }

    void OnDrawGizmos() {
        Vector3 pos = transform.position;
        Gizmos.color = Color.green;
        Gizmos.DrawCube(pos, Vector3.one * 0.1f);
        if (next == null) {
            return;
        }
        Gizmos.color = Color.white;
        foreach (GameObject n in next) {
            Vector3 conpos = n.transform.position;
            Vector3 dir = (conpos - pos).normalized;

            // Perpendicular offset of 0.1, so a two-way link draws as two parallel arrows.
            Vector3 side = new Vector3(dir.y, -dir.x, dir.z)*0.1f;
            Vector3 start = pos + side;
            Vector3 end = conpos + side;

            Gizmos.DrawLine(start, end);
            Vector3 mid = (start + end) * 0.5f;
            // Arrowhead at the midpoint, pointing toward the neighbour.
            Gizmos.DrawLine(mid, mid + side - dir * 0.1f);
            Gizmos.DrawLine(mid, mid - side - dir * 0.1f);
        }
    }

    [ContextMenu("Make Two Way Connections")]
    void HelperMakeTwoWayConnections() {
        // Editor helper that appends this object to each neighbour's next list when it is missing
        // there.
        foreach (GameObject n in next) {
            Connection c = n.GetComponent<Connection>();
            if (System.Array.IndexOf(c.next, gameObject) < 0) {
                c.next = c.next.Concat(new[] { gameObject }).ToArray();
            }
        }
    }

    [ContextMenu("Log Attachments")]
    void LogAttachments() {
        foreach (Attachment a in Attachments) {
            Debug.LogFormat("{0} {1} {2}",a.GetType().Name, a.name, a.quadrant.name);
        }
    }
}
