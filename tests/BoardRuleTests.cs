using System.Linq;
using UnityEngine;
using Xunit;

public class BoardRuleTests : BoardTest
{
    [Fact] // Neighbours kept sorted by angle, order parallel, on add and remove
    public void NeighboursInAngleOrder()
    {
        Engine.Reset();
        Location o = At("O", 0, 0), a = At("A", 1, 0), b = At("B", 0, 1), c = At("C", 0, -1);
        o.AddOther(c, null); o.AddOther(a, null); o.AddOther(b, null); o.AddOther(a, null, 4f);
        Assert.Equal(new[] { a, b, c }, o.others);
        o.RemoveOther(b);
        Assert.Equal(new[] { a, c }, o.others);
        Assert.Equal(1, o.FindCurrentDirectionIndex(Mathf.PI * 1.5f, 0.1f));
    }

    [Theory] // The direction within 15 degrees of the input, also across the 0/2pi seam
    [InlineData(new[] { 0.1f, 3f, 6.2f }, 6.25f, 2)]
    [InlineData(new[] { 1.5f, 3f, 6.25f }, 0.05f, 2)]
    [InlineData(new[] { 0.05f, 3f, 4.5f }, 6.25f, 0)]
    [InlineData(new[] { 0.2f, 6.2f }, 6.1f, 1)]
    [InlineData(new[] { 1.5f, 3f, 4.5f }, 0.05f, -1)]
    [InlineData(new[] { 0.05f, 3f, 6f }, 6.25f, 0)] // the nearer one across the seam wins
    [InlineData(new[] { 6f, 6.2f }, 6.15f, 1)] // of two, the nearer wins
    public void DirectionIndexAcrossSeam(float[] order, float weight, int expected)
    {
        Engine.Reset();
        var o = At("O", 0, 0);
        foreach (float w in order) o.AddOther(At("N" + w, 0, 0), null, w);
        Assert.Equal(expected, o.FindCurrentDirectionIndex(weight, 15 * Mathf.Deg2Rad));
    }

    [Fact] // All goals lit 3 frames in a row, an unlit goal restarts the count
    public void GoalsLitThreeFrames()
    {
        Engine.Reset();
        Goal g = null, h = null;
        Load(() => { Base(); g = Level.MakeGoal(At("A", 0, 0), 0); h = Level.MakeGoal(At("B", 2, 0), 1); });
        int fired = 0;
        Goal.Mananger.onIsDone.AddListener(() => fired++);
        g.SetState(true);
        Engine.Frame(3);
        h.SetState(true);
        Engine.Frame(2);
        g.SetState(false);
        Engine.Frame();
        g.SetState(true);
        Engine.Frame(2);
        Assert.False(Goal.Mananger.isDone);
        Engine.Frame();
        Assert.True(Goal.Mananger.isDone);
        g.SetState(false);
        Engine.Frame();
        Assert.True(g.state);
        Assert.Equal(1, fired);
    }

    [Fact] // Each wait change counts once; keys are dropped while any player waits
    public void WaitCountsAndBlocksKeys()
    {
        Engine.Reset();
        Load(Level.Build);
        Only.wait = true;
        Only.wait = true;
        Assert.Equal(1, Player.waitCounter);
        Key(KeyCode.D);
        Engine.Frame(30);
        Assert.Equal("A", Only.currentLocation.name);
        Only.wait = false;
        Only.wait = false;
        Assert.Equal(0, Player.waitCounter);
        Keys(KeyCode.D);
        Assert.Equal("B", Only.currentLocation.name);
    }

    [Fact] // A target still occupied after the wait plays "Wall"
    public void WaitedMoveStillBlockedHitsWall()
    {
        Engine.Reset();
        Location a = null;
        Load(() => { Base(); a = At("A", 0, 0); var b = At("B", 2, 0); Level.MakeLine("AB", a, b); Level.MakePlayer(a, 0); Level.MakePlayer(b, 1); });
        Keys(KeyCode.D);
        var p = Player.activePlayers.First(x => x.index == 0);
        Assert.Same(a, p.currentLocation);
        Assert.True(p.GetComponent<Animator>().GetBool("Wall"));
    }
}
