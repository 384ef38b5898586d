/*
 * Ties a set of Connections and Attachments to this quadrant. Awake, which runs in the editor as
 * well, gives each connection this quadrant as owner, and gives each attachment the owner plus the
 * connection nearest its position as its current connection.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Quadrant : MonoBehaviour, ISerializationCallbackReceiver {

    public Connection[] connections;
	public Attachment[] attachments;
    public Point point;
    // Use this for initialization
    void Awake () {
        for (int i = 0; i < connections.Length; i++)
        {
            connections[i].quadrant = this;
        }

		for (int i = 0; i < attachments.Length; i++) {
            Attachment attachment = attachments[i];
            attachment.quadrant = this;
            attachment.currentConnection = FindClosestConnectionTo(attachment.transform.position);
        }
    }


    /// <summary>
    /// Scans every connection for the smallest squared distance; a nearest one more than 1 unit
    /// away (squared above 1) is rejected with an error and null. For example, 0.8 units (0.64) is
    /// kept but 1.2 units (1.44) is not, and an empty array also yields null.
    /// </summary>
    public Connection FindClosestConnectionTo(Vector3 position) {
		float dist = float.MaxValue;
		Connection connection = null;
		for (int i = 0;i < connections.Length;i++) {
            Connection c = connections[i];
			var measure = (c.transform.position - position).sqrMagnitude;
			if (measure < dist) {
				dist = measure;
				connection = c;
			}
		}
        if (dist > 1f)
        {
            Debug.LogErrorFormat("Quadrant {0} have match conections at {1}", name, position);
            return null;
        }
        return connection;
    }

    public void OnAfterDeserialize()
    {
    }

    public void OnBeforeSerialize()
    {
    }

    void QueryComponents() {
        attachments = transform.GetComponentsInChildren<Attachment>();
        connections = transform.GetComponentsInChildren<Connection>();
        point = transform.GetComponentInChildren<Point>();
    }
}
