using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// Shared by the board tests: load a level as scene "Level1", press keys, let every move end.
public abstract class BoardTest : System.IDisposable
{
    // A failed test still lets its moves end, so the next one starts with no player waiting.
    public virtual void Dispose() => Settle();

    protected static void Load(System.Action build, int frames = 2)
    {
        Engine.scenes["Level1"] = build;
        SceneManager.LoadScene("Level1");
        Engine.Frame(frames);
    }

    protected static void Base()
    {
        Level.MakeCamera();
        Level.MakeRules();
    }

    protected static void Key(KeyCode key)
    {
        UnityEngine.Input.Press(key);
        Engine.Frame();
        UnityEngine.Input.Release(key);
    }

    // Frames until no player has waited for 3 frames in a row.
    protected static void Settle()
    {
        for (int i = 0, idle = 0; i < 900 && idle < 3; i++)
        {
            Engine.Frame();
            idle = Player.waitCounter > 0 ? 0 : idle + 1;
        }
    }

    protected static void Keys(params KeyCode[] keys)
    {
        foreach (var key in keys)
        {
            Key(key);
            Settle();
        }
    }

    protected static Location At(string name, float x, float y) => Level.MakeLocation(name, new Vector3(x, y, 0));

    // A component on a new child of at, its fields set as a scene would before it wakes.
    protected static T Put<T>(Location at, params (string field, object value)[] fields) where T : Component
    {
        var o = new GameObject(typeof(T).Name);
        o.SetActive(false);
        o.transform.SetParent(at.transform, false);
        var c = o.AddComponent<T>();
        foreach (var f in fields) Engine.Set(c, f.field, f.value);
        o.SetActive(true);
        return c;
    }

    protected static GameObject Root(string name) => SceneManager.GetActiveScene().GetRootGameObjects().First(o => o.name == name);

    protected static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-3f, actual + " != " + expected);

    protected static Player Only => Player.activePlayers.Single();
}

public class BoardMoveTests : BoardTest
{
    [Fact] // Handlers, event system, final panel hidden, available stars stored a frame later
    public void LevelStart()
    {
        Engine.Reset();
        Load(() => { Level.Build(); Put<Star>(At("S", 4, 0)); Put<Star>(At("T", 4, 2)); });
        Engine.Frame();
        var flick = Object.FindObjectOfType<NewRules.PointerHandler>();
        Assert.Same(Camera.main.transform, flick.transform.parent);
        Assert.NotNull(flick.GetComponent<NewRules.KeyboardHandler>());
        Assert.Equal("EventSystem", EventSystem.current.name);
        Assert.False(Root("Final").activeSelf);
        Assert.Equal(2, LevelDataHelper.GetLevelDataByName("Level1").pointsAvaliable);
    }

    [Fact] // No line that way plays "Wall"; a line carries the player; arrival lights the goal
    public void KeyboardMove()
    {
        Engine.Reset();
        Load(Level.Build);
        Keys(KeyCode.W);
        Assert.True(Only.GetComponent<Animator>().GetBool("Wall"));
        Assert.Equal("A", Only.currentLocation.name);
        Keys(KeyCode.D);
        Assert.Equal("B", Only.currentLocation.name);
        Near(new Vector3(2, 0, 0), Only.transform.position);
        Keys(KeyCode.W);
        Near(new Vector3(2, 2, 0), Only.transform.position);
        Assert.True(Goal.Mananger.goals.Single().state);
    }

    [Theory] // A drag fires past 0.2 cm at the screen's dpi (96 when unknown)
    [InlineData(0f, 5f, 10f)]
    [InlineData(300f, 20f, 30f)]
    public void SwipeMove(float dpi, float under, float over)
    {
        Engine.Reset();
        Load(Level.Build);
        Screen.dpi = dpi;
        var es = EventSystem.current;
        es.pixelDragThreshold = 0; // the game's own distance decides
        var c = new Vector2(Screen.width / 2, Screen.height / 2);
        es.PointerDown(c);
        es.PointerDrag(c + new Vector2(under, 0));
        Assert.Equal(0, Player.waitCounter);
        es.PointerDrag(c + new Vector2(over, 0));
        es.PointerUp(c + new Vector2(over, 0));
        Settle();
        Assert.Equal("B", Only.currentLocation.name);
    }

    [Fact] // In a row of two, the rear player waits for the front one to leave and follows,
            // whichever of them is served first (D then A swaps front and rear)
    public void OccupiedTargetWaits()
    {
        Engine.Reset();
        Location w = null, x = null, y = null, yr = null;
        Load(() =>
        {
            Base();
            w = At("W", -2, 0); x = At("X", 0, 0); y = At("Y", 2, 0); yr = At("YR", 4, 0);
            Level.MakeLine("WX", w, x); Level.MakeLine("XY", x, y); Level.MakeLine("YYR", y, yr);
            Level.MakePlayer(x, 0); Level.MakePlayer(y, 1);
        });
        Player rear = Player.activePlayers.First(p => p.currentLocation == x), front = Player.activePlayers.First(p => p != rear);
        Keys(KeyCode.D);
        Assert.Equal("Y,YR", rear.currentLocation.name + "," + front.currentLocation.name);
        Keys(KeyCode.A);
        Assert.Equal("X,Y", rear.currentLocation.name + "," + front.currentLocation.name);
        Near(x.transform.position, rear.transform.position);
    }

    // A line from a to b that leaves a rightwards, whatever its path (as a curved line would).
    static void Right(Location a, Location b)
    {
        var line = Level.MakeLine(a.name + b.name, a, b);
        line.enabled = false;
        Engine.Set(line, "m_StartVector", Vector3.right);
        line.enabled = true;
    }

    [Fact] // Two players heading for one location meet and both bounce back
    public void MeetingPlayersBounce()
    {
        Engine.Reset();
        Location a = null, b = null;
        Load(() =>
        {
            Base();
            a = At("A", 0, 0); b = At("B", 4, 0);
            var m = At("M", 2, 0);
            Level.MakeLine("AM", a, m);
            Right(b, m);
            Level.MakePlayer(a, 0); Level.MakePlayer(b, 1);
        });
        Key(KeyCode.D);
        Assert.Equal(2, Player.waitCounter);
        Settle();
        var p = Player.activePlayers.OrderBy(q => q.index).ToArray();
        Assert.Same(a, p[0].currentLocation);
        Assert.Same(b, p[1].currentLocation);
        Near(a.transform.position, p[0].transform.position);
        Near(b.transform.position, p[1].transform.position);
    }

    [Fact] // The trail follows the player and shrinks behind it
    public void TrailFollowsAndShrinks()
    {
        Engine.Reset();
        Load(Level.Build);
        var mat = new Material((Shader)null);
        Engine.Set(Only, "maskedMaterial", mat);
        Keys(KeyCode.D);
        var line = Only.GetComponentsInChildren<Player.Trail>().Last().lineRenderer;
        Assert.True(line.enabled && line.sharedMaterial == mat);
        Near(new Vector3(2, 0, -0.5f), line.GetPosition(line.positionCount - 1));
        Assert.InRange(line.GetPosition(0).x, 0.01f, 1.9f);
        Engine.Frame(120);
        Assert.Single(Only.GetComponentsInChildren<Player.Trail>());
        Assert.Equal(1, line.positionCount);
    }

    [Fact] // All goals lit: best points kept, time averaged in, final panel, zoom back, input off
    public void AllGoalsLitCompletesLevel()
    {
        Engine.Reset();
        UnityEngine.PlayerPrefs.SetInt("Level1.points", 2);
        UnityEngine.PlayerPrefs.SetFloat("Level1.averageTime", 10);
        UnityEngine.PlayerPrefs.SetInt("Level1.completeCount", 1);
        Load(Level.Build);
        bool done = false;
        Goal.Mananger.onIsDone.AddListener(() => done = true);
        Keys(KeyCode.D, KeyCode.W);
        Assert.True(done);
        Assert.Equal(2, LevelDataHelper.GetLevelDataByName("Level1").points);
        Assert.Equal(2, UnityEngine.PlayerPrefs.GetInt("Level1.completeCount"));
        Assert.InRange(UnityEngine.PlayerPrefs.GetFloat("Level1.averageTime"), 5.1f, 6f);
        Assert.True(Root("Final").activeSelf && Root("Final").GetComponent<Animator>().GetBool("Show"));
        Keys(KeyCode.X);
        Assert.Equal("C", Only.currentLocation.name);
        Engine.Frame(40);
        Assert.InRange(Camera.main.orthographicSize, 4.49f, 4.6f);
    }

    [Fact] // Stars count as available, give a point once, and a star left ghosts
    public void StarsPickedOnceLeftOnesGhost()
    {
        Engine.Reset();
        Sprite picked = Level.Sprites().GetAt(0), ghost = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        Star got = null, left = null;
        Star MakeStar(Location at)
        {
            var s = Put<Star>(at);
            Engine.Set(s, "m_SpriteRenderer", s.gameObject.AddComponent<SpriteRenderer>());
            Engine.Set(s, "m_Pickedup", picked);
            Engine.Set(s, "m_GostStar", ghost);
            Engine.Set(s, "m_StarFalling", Engine.Prefab("Falling"));
            return s;
        }
        Load(() =>
        {
            Base();
            Location a = At("A", 0, 0), b = At("B", 2, 0), c = At("C", 4, 0);
            Level.MakeLine("AB", a, b); Level.MakeLine("BC", b, c);
            Level.MakeGoal(c, 0); Level.MakePlayer(a, 0);
            got = MakeStar(b); left = MakeStar(At("S", 0, 2));
        });
        Keys(KeyCode.D, KeyCode.A, KeyCode.D, KeyCode.D);
        var data = LevelDataHelper.GetLevelDataByName("Level1");
        Assert.Equal(1, data.points);
        Assert.Equal(2, data.pointsAvaliable);
        Assert.Same(picked, got.GetComponent<SpriteRenderer>().sprite);
        Assert.Same(ghost, left.GetComponent<SpriteRenderer>().sprite);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Falling(Clone)");
    }

    [Fact] // A checkpoint sets the spawn; a teleport sends the player there, pushing the occupant out
    public void CheckpointAndTeleport()
    {
        Engine.Reset();
        Location k = null, u = null;
        Player p = null, q = null;
        Load(() =>
        {
            Base();
            Location s = At("S", -2, 0), w = At("W", 0, -2), t = At("T", 2, -2);
            k = At("K", 0, 0); u = At("U", -2, 2);
            Level.MakeLine("SK", s, k); Level.MakeLine("KW", k, w); Level.MakeLine("WT", w, t); Level.MakeLine("UK", u, k);
            Put<Checkpoint>(k); Put<Teleport>(t);
            p = Level.MakePlayer(s, 0); q = Level.MakePlayer(u, 1);
        });
        Keys(KeyCode.D, KeyCode.X, KeyCode.C); // p: S, K (checkpoint), W; then q: U, K
        Assert.Same(k, p.spawnLocation);
        Assert.Same(k, q.currentLocation);
        Keys(KeyCode.D); // p enters T and lands on K; q is pushed back to U
        Assert.Same(k, p.currentLocation);
        Near(k.transform.position, p.transform.position);
        Assert.Same(u, q.currentLocation);
        Near(u.transform.position, q.transform.position);
    }
}
