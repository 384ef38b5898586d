/*
 * Turns a single-pointer drag into a one-step move of its Point along the grid of Connections. A
 * TargetJoint2D pulls the handle toward a target that Update sets according to a state number.
 * Pointer down starts a drag, a large enough pull picks an axis direction, and the handle then
 * follows the cursor projected onto the line to the next connection. Reaching the end asks Rules
 * to move the point. Handlers share one static driver, and the others copy its local position so
 * every quadrant's handle moves in step.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointHandler : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler, IEventSystemHandler {
		
	public Point point;
	public TargetJoint2D targetJoint;
	
	/// <summary>
	/// Written each frame by the driver's Update and copied by the other handlers while they hold.
	/// </summary>
	private static Vector3 driverRelativePosition;
	private static PointHandler driver;
	
	private Vector2 target;
	private Vector2 origin;
	private Vector2 cursor;
	private Vector2 trace;
	public int state;
	public int direction = -1;

	void Start () {
		// Reparenting to the quadrant keeps the world position and makes localPosition relative to
		// the quadrant, so it can be copied between quadrants; each Start claims the driver role,
		// which leaves it with whichever handler starts last.
		state = 0;
		direction = -1;
		transform.SetParent(point.quadrant.transform, true);
		driver = this;
		TrackCurrentConnection();
	}
	
    void OnDrawGizmos() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawCube(trace, Vector3.one * 0.1f);
    }

	// Update is called once per frame
	void Update() {
        // A driver whose point sits on a target gives up the role to any handler whose point does
        // not.
        if (!point.over && driver.point.over) {
            driver = this;
        }

		bool notDriver = driver != this;

		if (!notDriver) {
			driverRelativePosition = transform.localPosition;
		}

        if (point.over) {
			TrackCurrentConnection();
			return;
        }

		switch (state) {
		// hold
		case 0:
			if (notDriver) {
				transform.localPosition = driverRelativePosition;
			}
			else {
				TrackCurrentConnection();
			}
			break;
		// start drag
		case 1:
			TrackCurrentConnection();

			// The pull must reach more than 0.5 units from the handle (squared 0.25) before a
			// direction is picked, and the larger axis wins: 0 up, 3 down, 2 right, 1 left, so an
			// offset of (-0.6, 0.2) gives 1. With no neighbour that way, the state stays 1 and
			// tries again next frame.
			Vector2 component = cursor - (Vector2)transform.position;
			float distance = component.sqrMagnitude;
			if (distance > 0.25f) {
				direction = (Mathf.Abs(component.y) > Mathf.Abs(component.x)) ? ((component.y > 0f) ? 0 : 3) : ((component.x > 0f) ? 2 : 1);
				Connection currentConnection = point.currentConnection;
				var index = currentConnection.FindNextConnectionIndex(direction);
				if (index >= 0) {
					origin = currentConnection.transform.position;
					target = currentConnection.NextConnectionAtIndex(index).transform.position;
					state = 2;
				}
			}
			break;
		// drag
		case 2:
			// Projects the cursor onto the segment from origin to target: with origin (0,0),
			// target (2,0) and cursor (1.5,0.7), projection 3 over length squared 4 gives trace
			// (1.5,0), which leaves 0.5 remaining, so the joint target becomes (1.5,0).
			Vector2 b = cursor - origin;
			Vector2 a = target - origin;
			float projection = Vector2.Dot(b, a);
			float lengthSquared = Vector2.Dot(a, a);
			trace = (projection / lengthSquared * a);
			float traceSquared = trace.sqrMagnitude;
			// Less than 0.4 units along the line (squared 0.16), or behind the origin, counts as
			// letting go; within 0.05 of the target the move is made.
			if (projection > 0f && traceSquared > 0.16f) {
				float remaining = a.magnitude - Mathf.Sqrt(traceSquared);
				if (remaining < 0.05f) {
					Rules.instance.MovePoint(this.direction);
					state = 4;
				}
				else {
					targetJoint.target = this.trace + this.origin;
				}
			}
			else {
				state = 4;
			}
			break;
		// waiting
		case 3:
			break;
		// releasing
		case 4:
			TrackCurrentConnection();
			state = 5;
			break;
		// releasing movimentation
		case 5:
			// Once the handle is within 0.01 units of its joint target (squared 0.0001) it can
			// pick a new direction, while the pointer may still be down.
			if ((targetJoint.target - (Vector2)transform.position).sqrMagnitude < 0.0001f) {
				state = 1;
			}
			break;
		// out
		default:
			break;
		}
	}

	void TrackCurrentConnection() {
		targetJoint.target = point.currentConnection.transform.position;
	}

	public void OnDrag(PointerEventData eventData) {
        if (WillIgnoreEvent(eventData)) return;
		cursor = Camera.main.ScreenToWorldPoint(eventData.position);
	}

	public void OnPointerUp(PointerEventData eventData) {
        if (WillIgnoreEvent(eventData)) return;
		// Letting go returns to hold from any state.
		state = 0;
	}
	public void OnPointerDown(PointerEventData eventData) {
        if (WillIgnoreEvent(eventData)) return;
        cursor = Camera.main.ScreenToWorldPoint(eventData.position);
        state = 1;
		driver = this;
        Rules.instance.SelectQuadrant(point.quadrant);
	}

    /// <summary>
    /// Only pointer ids below 1 are handled: in Unity's event system mouse buttons have negative
    /// ids and the first touch has id 0, so further touches are ignored.
    /// </summary>
    bool WillIgnoreEvent(PointerEventData eventData) {
        return eventData.pointerId >= 1;
    }
}
