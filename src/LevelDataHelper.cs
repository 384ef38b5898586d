/// <summary>
/// A level's saved progress; every property reads and writes PlayerPrefs under the level's name.
/// </summary>
public class LevelData
{
    public readonly string name;

    public LevelData(string name)
    {
        this.name = name;
    }

    public int points
    {
        get { return PlayerPrefs.GetInt(name + ".points"); }
        set { PlayerPrefs.SetInt(name + ".points", value); }
    }

    public int pointsAvaliable
    {
        get { return PlayerPrefs.GetInt(name + ".pointsAvaliable"); }
        set { PlayerPrefs.SetInt(name + ".pointsAvaliable", value); }
    }

    public bool unlocked
    {
        get { return PlayerPrefs.GetBool(name + ".unlocked"); }
        set { PlayerPrefs.SetBool(name + ".unlocked", value); }
    }

    /// <summary>
    /// Folds one run into the stored mean completion time and returns the new mean.
    /// </summary>
    public float AverageCompleteTime(float seconds)
    {
        int count = PlayerPrefs.GetInt(name + ".completeCount");
        float average = PlayerPrefs.GetFloat(name + ".averageTime");
        average += (seconds - average) / (count + 1);
        PlayerPrefs.SetFloat(name + ".averageTime", average);
        PlayerPrefs.SetInt(name + ".completeCount", count + 1);
        return average;
    }
}

public static class LevelDataHelper
{
    const string CheckpointKey = "CHECKPOINT_LEVEL";

    public static LevelData GetLevelDataByName(string name)
    {
        return new LevelData(name);
    }

    /// <summary>
    /// Remembers the level to continue from.
    /// </summary>
    public static void SetCheckpoint(string level)
    {
        PlayerPrefs.SetString(CheckpointKey, level);
    }

    public static void ClearCheckpoint()
    {
        PlayerPrefs.DeleteKey(CheckpointKey);
    }
}
