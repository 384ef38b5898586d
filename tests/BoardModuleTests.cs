/*
 * Runs whole board levels through the test engine and checks the puzzle pieces and the level flow:
 * lockers, push buttons, traps, the reveal animation, level loading, HUD timing, dialogs and input
 * pauses. Each test builds a scene with Load and the inherited helpers (Base, At, Put, Keys). It
 * then advances time with Engine.Frame or Wait and asserts on players, lines, goals and scenes.
 * Static state outlives a test: the constructor resets the engine and turns input on, and Dispose
 * clears the camera pose that NewRules remembers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BoardModuleTests : BoardTest
{
    public BoardModuleTests()
    {
        // xUnit builds a new instance for every test, so this reset runs before each one.
        Engine.Reset();
        Input.enableInput = true;
    }

    // A camera pan leaves NewRules' static last camera pose set: the next level loaded would pan.
    public override void Dispose()
    {
        base.Dispose();
        // lastCameraParams is private and static, hence reflection; if it is renamed in NewRules,
        // GetField returns null and this teardown throws in every test.
        typeof(NewRules).GetField("lastCameraParams", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Input.enableInput = true;
    }

    /// <summary>
    /// Rounds up to whole frames at 60 per second: Wait(1.5f) runs Engine.Frame(90), and Wait(3)
    /// runs 180.
    /// </summary>
    static void Wait(float seconds) => Engine.Frame(Mathf.CeilToInt(seconds * 60));

    static LineRenderer Wire()
    {
        var wire = new GameObject("Wire").AddComponent<LineRenderer>();
        // The cast picks Material(Shader) over Material(Material), which would read name from a
        // null source; the stub ignores the shader.
        wire.sharedMaterial = new Material((Shader)null);
        return wire;
    }

    /// <summary>
    /// A _Cutoff that was never written reads as 0, so the checks for 0 also hold before any tween
    /// has set it.
    /// </summary>
    static float Cutoff(LineRenderer wire) => wire.sharedMaterial.GetFloat("_Cutoff");

    /// <summary>
    /// Swaps both Console writers for one StringWriter and restores them in finally, so a throwing
    /// action still leaves the console as it was; returns everything printed meanwhile.
    /// </summary>
    static string Log(Action action)
    {
        TextWriter o = Console.Out, e = Console.Error;
        var w = new StringWriter();
        Console.SetOut(w);
        Console.SetError(w);
        try { action(); } finally { Console.SetOut(o); Console.SetError(e); }
        return w.ToString();
    }

    // A Locker locks and tints the entering player; an Unlocker frees it while occupied.
    [Fact]
    public void LockerLocksPlayerWhileUnlockerIsEmpty()
    {
        Player p0 = null;
        SpriteRenderer tint = null;
        Load(() =>
        {
            Base();
            // Player 0 starts at A, with the locker at B; player 1 starts at V, two units above
            // the unlocker at U.
            Location a = At("A", 0, 0), b = At("B", 2, 0), v = At("V", 0, -3), u = At("U", 0, -5);
            Level.MakeLine("AB", a, b);
            Level.MakeLine("VU", v, u);
            tint = new GameObject("Tint").AddComponent<SpriteRenderer>();
            var locker = Put<Locker>(b, ("m_SpriteRenderer", tint));
            Put<Unlocker>(u, ("lockers", new List<Locker> { locker }));
            p0 = Level.MakePlayer(a, 0);
            Level.MakePlayer(v, 1);
        });
        // D takes player 0 from A onto the locker at B.
        Keys(KeyCode.D);
        Wait(0.2f);
        Assert.True(p0.ignoreInput);
        Assert.Equal(p0.spriteRenderer.color, tint.color);
        // A would take a free player back to A, so staying at B shows the lock holds.
        Keys(KeyCode.A);
        Assert.Equal("B", p0.currentLocation.name);
        Keys(KeyCode.X); // the other player steps on the unlocker
        Wait(0.2f);
        Assert.False(p0.ignoreInput);
        // Unlocking also sets the tint back to white.
        Assert.Equal(Color.white, tint.color);
        Keys(KeyCode.W); // and leaves it
        // Once the unlocker is empty again, the lock returns.
        Assert.True(p0.ignoreInput);
    }

    // A PushButton opens its line while pressed (or for good with keepState), tweens its
    // connection and drives its animators.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PushButtonOpensItsLine(bool keepState)
    {
        Line gate = null;
        Player p = null;
        LineRenderer wire = null;
        Animator door = null;
        Load(() =>
        {
            Base();
            // The button at B guards BC, which starts closed; D reaches the button from A, and W
            // then tries BC towards C.
            Location a = At("A", 0, 0), b = At("B", 2, 0), c = At("C", 2, 2);
            Level.MakeLine("AB", a, b);
            gate = Level.MakeLine("BC", b, c);
            Level.MakeLine("CD", c, At("D", 4, 2)); // C keeps a way out: a location with none throws on input
            wire = Wire();
            door = new GameObject("Door").AddComponent<Animator>();
            door.AddBehaviour<AnimatorStateDisableOnExit>();
            Put<PushButton>(b, ("lines", new[] { gate }), ("conectionsList", new List<LineRenderer> { wire }),
                ("animators", new[] { door }), ("keepState", keepState));
            p = Level.MakePlayer(a, 0);
        });
        Wait(0.3f);
        Assert.False(gate.enabled);
        Assert.Equal(0f, Cutoff(wire));
        Keys(KeyCode.D);
        Wait(0.3f);
        Assert.True(gate.enabled);
        Assert.Equal(1f, Cutoff(wire));
        Assert.True(door.GetBool("State"));
        Assert.Equal(!keepState, door.GetBehaviour<AnimatorStateDisableOnExit>().ignore);
        Keys(KeyCode.W);
        // After W reaches C, X brings the player back to B only when keepState has left BC open;
        // otherwise leaving B has closed BC and the player stays at C.
        Keys(KeyCode.X);
        Wait(0.3f);
        Assert.Equal(keepState ? "B" : "C", p.currentLocation.name);
        Assert.Equal(keepState, gate.enabled);
        Assert.Equal(keepState ? 1f : 0f, Cutoff(wire));
        Assert.Equal(keepState, door.GetBool("State"));
    }

    /// <summary>
    /// The goal gets a physics layer and a default 1×1 BoxCollider2D, so a 2D overlap query
    /// filtered by layer can find it.
    /// </summary>
    static Goal LitGoal(Location at, int index, int layer)
    {
        Goal goal = Level.MakeGoal(at, index);
        goal.gameObject.layer = layer;
        goal.gameObject.AddComponent<BoxCollider2D>();
        return goal;
    }

    // Entering a Trap blasts and resets the goals within its radius on its layers.
    [Fact]
    public void TrapResetsGoalsInRadiusOnItsLayers()
    {
        Goal near = null, otherLayer = null, far = null;
        Trap trap = null;
        Load(() =>
        {
            Base();
            Location a = At("A", 0, 0), b = At("B", 2, 0);
            Level.MakeLine("AB", a, b);
            var blast = Engine.Prefab("Blast");
            trap = Put<Trap>(b, ("m_BlastPrefab", blast.AddComponent<ParticleSystem>()));
            // If each goal sits on its location, then from the trap at B (2,0) N's box is about
            // 0.71 away and F's is 3.5 away; M, only 0.5 away, is left out by its layer 9.
            near = LitGoal(At("N", 3, 1), 0, 0);
            otherLayer = LitGoal(At("M", 2, 1), 0, 9);
            far = LitGoal(At("F", 6, 0), 0, 0);
            LitGoal(At("U", -6, 0), 1, 0); // never lit: the puzzle stays open
            Level.MakePlayer(a, 0);
        });
        // The goals are lit after Load so the trap has something to reset.
        foreach (Goal g in new[] { near, otherLayer, far }) g.SetState(true);
        Keys(KeyCode.D);
        Assert.False(near.state);
        Assert.True(otherLayer.state);
        Assert.True(far.state);
        // The ParticleSystem of the blast prefab ends up as a child of the trap.
        Assert.NotNull(trap.GetComponentInChildren<ParticleSystem>());
    }

    static Location Shown(string name, float x, bool seed)
    {
        Location l = At(name, x, 0);
        var visuals = new GameObject(name + " visuals");
        // worldPositionStays false keeps the child at local zero, so the visuals sit on the
        // location.
        visuals.transform.SetParent(l.transform, false);
        Engine.Set(l, "m_Visuals", visuals);
        Engine.Set(l, "m_Seed", seed);
        return l;
    }

    // AnimDraw reveals the board from its seed; PushButton and Unlocker wait for isAnimDone.
    [Fact]
    public void AnimDrawRevealsBoardFromSeed()
    {
        NewRules rules = null;
        Location a = null, b = null, c = null;
        Line ab = null;
        Player p = null;
        LineRenderer wire = null;
        Load(() =>
        {
            Level.MakeCamera();
            rules = Level.MakeRules(false);
            // AnimDraw is added and given its template before SetActive(true), so it is set up
            // when the rules object starts running.
            Engine.Set(rules.gameObject.AddComponent<AnimDraw>(), "materialTemplate", new Material((Shader)null));
            rules.gameObject.SetActive(true);
            // Only A is a seed: the reveal starts there and reaches B and C later.
            a = Shown("A", 0, true);
            b = Shown("B", 2, false);
            c = Shown("C", 4, false);
            ab = Level.MakeLine("AB", a, b);
            Level.MakeLine("BC", b, c);
            wire = Wire();
            Put<Unlocker>(b, ("lockers", new List<Locker>()), ("conectionsList", new List<LineRenderer> { wire }));
            Put<PushButton>(c, ("lines", new[] { ab }), ("animators", new Animator[0]));
            p = Level.MakePlayer(a, 0);
        }, 1);
        Assert.False(a.visuals.activeSelf);
        Assert.False(p.gameObject.activeSelf);
        Engine.Frame(2);
        Assert.True(a.visuals.activeSelf);
        Assert.True(p.gameObject.activeSelf);
        Assert.False(b.visuals.activeSelf);
        Assert.False(rules.isAnimDone);
        // While the reveal runs, the button at C has not yet closed AB and the unlocker's wire is
        // still at 1.
        Assert.True(ab.enabled);
        Assert.Equal(1f, Cutoff(wire));
        Wait(1.5f);
        Assert.True(c.visuals.activeSelf);
        Assert.True(rules.isAnimDone);
        Assert.False(ab.enabled);
        // With nobody on the unlocker, its wire drops to 0 once it may act.
        Assert.Equal(0f, Cutoff(wire));
    }

    // NextLevel stops at the licence check: nothing loads.
    [Fact]
    public void NextLevelStopsAtLicenceCheck()
    {
        int built = 0;
        // Counts builds of Level2, so a count of 0 shows that the next level never loaded.
        Engine.scenes["Level2"] = () => built++;
        Load(Level.Build);
        NewRules.instance.NextLevel();
        Wait(3);
        Assert.Equal(0, built);
        Assert.Equal(1, SceneManager.sceneCount);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        // Uses the bool conversion of UnityEngine.Object: the level's camera still exists.
        Assert.True(Camera.main);
    }

    // LoadLevelWithAnimation loads the next level beside the old one, pans the camera into
    // it (input paused) and unloads the old level, which takes no part of the new one with it.
    [Fact]
    public void LoadLevelWithAnimationPansIntoNextLevel()
    {
        Engine.scenes["Level2"] = () => { Base(); var a = At("A", 0, 0); Level.MakeLine("AB", a, At("B", 2, 0)); Level.MakePlayer(a, 0); };
        Location oldA = null;
        Load(() => { Base(); oldA = At("A", 0, 0); });
        Camera old = Camera.main;
        NewRules.LoadLevelWithAnimation("Level2", 0.1f, 1f);
        Wait(0.2f);
        Assert.Equal(2, SceneManager.sceneCount);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.False(old);
        Assert.True(oldA.transform.position.magnitude > 6);
        Camera cam = Camera.main;
        // The camera pose Level2 is built with: mid-pan the camera is more than 5 units from it,
        // and at the end it is within 0.001.
        var authored = new Vector3(1, 1, -10);
        Assert.True(Vector3.Distance(cam.transform.position, authored) > 5);
        Assert.True(NewRules.instance.pause);
        Wait(1.2f);
        // By about 1.4 s the old level is unloaded; the pan itself finishes later.
        Assert.Equal(1, SceneManager.sceneCount);
        Wait(1.2f);
        Assert.True(Vector3.Distance(cam.transform.position, authored) < 1e-3f);
        Assert.False(NewRules.instance.pause);
        var es = UnityEngine.EventSystems.EventSystem.current;
        Assert.Equal("Level2", es.gameObject.scene.name);
        // A 30-pixel drag to the right from the screen centre, on Level2's event system, moves the
        // only player from A to B, so pointer input works once the pause ends.
        var c = new Vector2(Screen.width / 2, Screen.height / 2);
        es.PointerDown(c);
        es.PointerDrag(c + new Vector2(30, 0));
        es.PointerUp(c + new Vector2(30, 0));
        Settle();
        Assert.Equal("B", Only.currentLocation.name);
    }

    // The example level with a HUD animator that stays open for 1 s.
    static NewRules HudLevel(out Animator hud)
    {
        Load(Level.Build);
        hud = new GameObject("Hud").AddComponent<Animator>();
        Engine.Set(NewRules.instance, "m_HudAnimator", hud);
        Engine.Set(NewRules.instance, "m_HudKeepOpenFor", 1f);
        return NewRules.instance;
    }

    // ToggleHudOpen opens the HUD, which closes by itself after m_HudKeepOpenFor; toggling
    // again closes it.
    [Fact]
    public void HudClosesByItself()
    {
        NewRules rules = HudLevel(out Animator hud);
        rules.ToggleHudOpen();
        // Open at 0.9 s and closed at 1.1 s brackets the 1 s keep-open time.
        Wait(0.9f);
        Assert.True(hud.GetBool("Open"));
        Wait(0.2f);
        Assert.False(hud.GetBool("Open"));
        rules.ToggleHudOpen();
        Assert.True(hud.GetBool("Open"));
        rules.ToggleHudOpen();
        Assert.False(hud.GetBool("Open"));
    }

    // CloseHud closes at once and stops the countdown; each reopening restarts it in full.
    [Fact]
    public void HudReopenRestartsCountdown()
    {
        NewRules rules = HudLevel(out Animator hud);
        rules.ToggleHudOpen();
        Wait(0.5f);
        rules.CloseHud();
        Assert.False(hud.GetBool("Open"));
        rules.ToggleHudOpen();
        Wait(0.3f);
        rules.ToggleHudOpen();
        rules.ToggleHudOpen();
        // The last opening came 0.3 s after the one before; 0.8 s later, 1.1 s from that earlier
        // opening, the HUD is still open, so the count restarted, and it shuts 1.1 s after the
        // last opening.
        Wait(0.8f);
        Assert.True(hud.GetBool("Open"));
        Wait(0.3f);
        Assert.False(hud.GetBool("Open"));
    }

    // ExitToMenus asks first; "No" resumes the level, "Yes" opens the menus.
    [Fact]
    public void ExitToMenusAsksFirst()
    {
        int menus = 0;
        Engine.scenes["Menus_Mobile"] = () => menus++;
        Load(Level.Build);
        NewRules.instance.ExitToMenus();
        // The dialog's first Text child holds its title.
        var dialog = UnityEngine.Object.FindObjectOfType<Dialog>();
        Assert.Equal("Exit level", dialog.GetComponentInChildren<Text>().text);
        // Input is blocked while the dialog is open, so D leaves the player at A.
        Keys(KeyCode.D);
        Player p = Player.activePlayers.Single();
        Assert.Equal("A", p.currentLocation.name);
        // Button 1 is No: after one frame the dialog is destroyed and D moves the player again.
        dialog.GetComponentsInChildren<Button>()[1].onClick.Invoke();
        Engine.Frame();
        Assert.False(dialog);
        Keys(KeyCode.D);
        Assert.Equal("B", p.currentLocation.name);
        NewRules.instance.ExitToMenus();
        // Button 0 is Yes, and it builds Menus_Mobile exactly once.
        UnityEngine.Object.FindObjectOfType<Dialog>().GetComponentsInChildren<Button>()[0].onClick.Invoke();
        Engine.Frame();
        Assert.Equal(1, menus);
        Assert.Equal("Menus_Mobile", SceneManager.GetActiveScene().name);
    }

    // Once the level is done, ExitToMenus leaves without asking.
    [Fact]
    public void ExitToMenusWhenDoneDoesNotAsk()
    {
        Engine.scenes["Menus_Mobile"] = () => { };
        Load(Level.Build);
        // D and then W solve the example level.
        Keys(KeyCode.D);
        Keys(KeyCode.W);
        Engine.Frame(4);
        NewRules.instance.ExitToMenus();
        Assert.Null(UnityEngine.Object.FindObjectOfType<Dialog>());
        Engine.Frame();
        Assert.Equal("Menus_Mobile", SceneManager.GetActiveScene().name);
    }

    // RestartLevel reloads the level from its start.
    [Fact]
    public void RestartLevelReloads()
    {
        Load(Level.Build);
        // Moving to B first means the return to A shows the reload.
        Keys(KeyCode.D);
        NewRules.instance.RestartLevel();
        Engine.Frame(3);
        Assert.Equal("A", Player.activePlayers.Single().currentLocation.name);
    }

    // RateUs asks the store for a rating; PreviousLevel only reports it is gone.
    [Fact]
    public void RateUsAndPreviousLevel()
    {
        Load(Level.Build);
        NewRules.instance.RateUs();
        Assert.Equal(new[] { "Rate" }, SocialPlugin.calls);
        Assert.Contains("Previous level is no longer supported", Log(NewRules.instance.PreviousLevel));
    }

    // The hidden tutorial hint comes back after 5 s without input; StopTutorial hides it
    // and restarts the count.
    [Fact]
    public void TutorialHintReturnsAfterIdle()
    {
        Load(Level.Build);
        var hint = new GameObject("Hint");
        Engine.Set(NewRules.instance, "tutorialObject", hint);
        // Hides the hint and starts the 5 s idle count.
        NewRules.StopTutorial();
        Assert.False(hint.activeSelf);
        Wait(4.5f);
        Assert.False(hint.activeSelf);
        // Holding Space keeps the hint hidden past 5 s, yet the hint shows one frame after
        // release, so a held key only defers the hint and does not restart the count.
        UnityEngine.Input.Press(KeyCode.Space);
        Wait(1);
        Assert.False(hint.activeSelf);
        UnityEngine.Input.Release(KeyCode.Space);
        Engine.Frame();
        Assert.True(hint.activeSelf);
        // A second StopTutorial restarts the count, so 4.5 s later the hint is still hidden.
        NewRules.StopTutorial();
        Wait(4.5f);
        Assert.False(hint.activeSelf);
    }

    // Losing focus stops input until focus returns.
    [Fact]
    public void FocusLossStopsInput()
    {
        Load(Level.Build);
        Player p = Player.activePlayers.Single();
        Engine.ApplicationFocus(false);
        Keys(KeyCode.D);
        Assert.Equal("A", p.currentLocation.name);
        Engine.ApplicationFocus(true);
        Keys(KeyCode.D);
        Assert.Equal("B", p.currentLocation.name);
    }

    // Split only warns it is obsolete; Swap only tracks cursors: players pass both.
    [Fact]
    public void SplitWarnsAndSwapOnlyTracks()
    {
        Player p = null;
        Location c = null;
        string log = Log(() => Load(() =>
        {
            Base();
            Location a = At("A", 0, 0), b = At("B", 2, 0);
            c = At("C", 4, 0);
            Level.MakeLine("AB", a, b);
            Level.MakeLine("BC", b, c);
#pragma warning disable 612
            Put<Split>(b);
#pragma warning restore 612
            Put<Swap>(c);
            p = Level.MakePlayer(a, 0);
        }));
        Assert.Contains("Split is not longer supported", log);
        // Two D presses take the player from A to B to C, through the Split and onto the Swap.
        Keys(KeyCode.D);
        Keys(KeyCode.D);
        Assert.Contains(p, c.players);
        // A leads back to B, so neither piece stops movement.
        Keys(KeyCode.A);
        Assert.Equal("B", p.currentLocation.name);
    }
}
