using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// Quadrant mode: quadrants built in code as offset copies, each a row of connections at x = 0..3.
public class QuadrantTests
{
    int builds;
    bool next;
    Quadrant a, b;

    static Component Child(GameObject q, System.Type type, float x, float y)
    {
        var o = new GameObject(type.Name);
        o.transform.SetParent(q.transform, false);
        o.transform.localPosition = new Vector3(x, y, 0);
        return o.AddComponent(type);
    }

    // Attachments (the point first, then extras of this quadrant) sit off their connection, to be snapped.
    static Quadrant Quad(int index, float y, (int quad, System.Type type, float x)[] extras)
    {
        var q = new GameObject("Q" + index);
        q.SetActive(false);
        q.transform.position = new Vector3(0, y, 0);
        var cs = Enumerable.Range(0, 4).Select(i => (Connection)Child(q, typeof(Connection), i, 0)).ToArray();
        for (int i = 0; i < 4; i++)
            cs[i].next = new[] { i - 1, i + 1 }.Where(k => k >= 0 && k < 4).Select(k => cs[k].gameObject).ToArray();
        var point = (Point)Child(q, typeof(Point), 0.2f, -0.3f);
        var quad = q.AddComponent<Quadrant>();
        quad.connections = cs;
        quad.point = point;
        quad.attachments = extras.Where(e => e.quad == index).Select(e => (Attachment)Child(q, e.type, e.x + 0.3f, 0.2f)).Prepend(point).ToArray();
        q.SetActive(true);
        var h = new GameObject("Handler" + index);
        h.transform.position = new Vector3(0, y, 0);
        h.AddComponent<BoxCollider2D>();
        var handler = h.AddComponent<PointHandler>();
        handler.point = point;
        handler.targetJoint = h.AddComponent<TargetJoint2D>();
        handler.targetJoint.target = h.transform.position;
        return quad;
    }

    // Scene "Level1": camera with raycaster, event system, Rules, quadrant 0 at y = 0 and 1 at y = 2.
    void Load(params (int quad, System.Type type, float x)[] extras)
    {
        Engine.Reset();
        Engine.scenes["Level1"] = () =>
        {
            builds++;
            Level.MakeCamera().gameObject.AddComponent<Physics2DRaycaster>();
            new GameObject("EventSystem", typeof(EventSystem));
            new GameObject("Rules", typeof(Rules));
            a = Quad(0, 0, extras);
            b = Quad(1, 2, extras);
        };
        Engine.scenes["Level2"] = () => next = true;
        SceneManager.LoadScene("Level1");
        Engine.Frame(2);
    }

    // World to screen for Level.MakeCamera (centre (1,1), 120 px a unit on 1280x720).
    static Vector2 S(float x, float y = 0) => new Vector2(640 + (x - 1) * 120, 360 + (y - 1) * 120);

    static void Drag(float from, float to, float back = float.NaN)
    {
        var es = EventSystem.current;
        es.PointerDown(S(from));
        es.PointerDrag(S(to));
        Engine.Frame(3);
        if (!float.IsNaN(back)) { es.PointerDrag(S(back)); Engine.Frame(3); to = back; }
        es.PointerUp(S(to));
        Engine.Frame(2);
    }

    static float X(Quadrant q) => q.point.currentConnection.transform.position.x;

    static void Call(Connection c, string method) =>
        typeof(Connection).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);

    [Fact] // A drag on a point past half a unit onto the neighbour moves every quadrant's point
    public void DragMovesEveryPoint()
    {
        Load();
        Drag(0, 0.4f);
        Assert.Equal(new Vector3(0.2f, -0.3f, 0), a.point.transform.position);
        Assert.Equal(0, X(b));
        Drag(0, 0.6f, -1); // dragged back behind the point by a step: no move
        Assert.Equal(0, X(a));
        Drag(0, 1);
        Assert.Equal(new Vector3(1, 0, 0), a.point.transform.position);
        Assert.Equal(new Vector3(1, 2, 0), b.point.transform.position);
    }

    [Fact] // Awake snaps each attachment to the nearest connection within one unit; one farther gets none
    public void SnapWithinOneUnit()
    {
        Engine.Reset();
        var q = Quad(0, 0, new[] { (0, typeof(Hazard), 9f), (0, typeof(Pad), 1.6f) });
        Assert.Same(q.connections[0], q.point.currentConnection);
        Assert.Null(q.attachments[1].currentConnection);
        Assert.Same(q.connections[2], q.attachments[2].currentConnection);
    }

    [Fact] // A point landing on a Hazard restarts the level
    public void HazardRestarts()
    {
        Load((0, typeof(Hazard), 1));
        Drag(0, 1);
        Assert.Equal(2, builds);
        Assert.Equal(0, X(a));
    }

    [Fact] // A point over its target stays; all over targets ends the level at the licence check
    public void TargetsStopAtLicence()
    {
        Load((0, typeof(TargetAttachment), 2), (1, typeof(TargetAttachment), 1));
        Drag(0, 1);
        Assert.True(b.point.over);
        Assert.False(a.point.over);
        Drag(1, 2);
        Assert.Equal(2, X(a));
        Assert.Equal(1, X(b));
        Assert.True(a.point.over);
        Engine.Frame(5);
        Assert.False(next);
        Assert.Equal(1, builds);
    }

    [Fact] // A Pad triggers "Behave" and pushes the point landing on it one more step
    public void PadPushes()
    {
        Load((0, typeof(Pad), 1));
        var animator = Object.FindObjectOfType<Pad>().gameObject.AddComponent<Animator>();
        Drag(0, 1);
        Assert.Equal(2, X(a));
        Assert.Equal(1, X(b));
        Assert.True(animator.GetBool("Behave"));
    }

    [Fact] // "Make Two Way Connections" adds the missing back links, and only those
    public void MakeTwoWayConnections()
    {
        Engine.Reset();
        var c = new[] { "A", "B", "C" }.Select(n => new GameObject(n).AddComponent<Connection>()).ToArray();
        c[0].next = new[] { c[1].gameObject, c[2].gameObject };
        c[1].next = new GameObject[0];
        c[2].next = new[] { c[1].gameObject, c[0].gameObject };
        Call(c[0], "HelperMakeTwoWayConnections");
        Call(c[0], "HelperMakeTwoWayConnections");
        Assert.Equal(new[] { c[0].gameObject }, c[1].next);
        Assert.Equal(new[] { c[1].gameObject, c[0].gameObject }, c[2].next);
        Assert.Equal(new[] { c[1].gameObject, c[2].gameObject }, c[0].next);
    }

    [Fact] // "Log Attachments" writes type, name and quadrant of each attachment on the connection
    public void LogAttachments()
    {
        Engine.Reset();
        var q = Quad(0, 0, new[] { (0, typeof(Hazard), 1f), (0, typeof(Pad), 1f) });
        var was = System.Console.Out;
        var log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        try { Call(q.connections[1], "LogAttachments"); }
        finally { System.Console.SetOut(was); }
        Assert.Equal(new[] { "Hazard Hazard Q0", "Pad Pad Q0" }, log.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries).OrderBy(s => s));
    }
}
