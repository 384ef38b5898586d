using Xunit;

// The engine stand-in is one global state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The test assembly's own start, run in a fresh process by tests that need one: it loads a first
// scene holding one plain object, so nothing has touched the game's assembly, runs two frames and
// prints the vsync count.
public static class FreshStart
{
    public static void Main()
    {
        UnityEngine.Engine.Reset();
        UnityEngine.PlayerPrefs.SetInt("VSYNC_ENABLED", 0);
        UnityEngine.Engine.scenes["Plain"] = () => new UnityEngine.GameObject("Plain");
        UnityEngine.SceneManagement.SceneManager.LoadScene("Plain");
        UnityEngine.Engine.Frame(2);
        System.Console.Write(UnityEngine.QualitySettings.vSyncCount);
    }
}
