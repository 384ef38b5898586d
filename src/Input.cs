using UnityEngine;

/// <summary>
/// The game's input gate over UnityEngine.Input: while enableInput is false every query answers
/// nothing.
/// </summary>
public static class Input
{
    public static bool enableInput = true;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ResetSession()
    {
        enableInput = true;
    }

    /// <summary>
    /// Any key or mouse button held, or any finger on the screen.
    /// </summary>
    public static bool anyInput
    {
        get { return enableInput && (UnityEngine.Input.anyKey || UnityEngine.Input.touchCount > 0); }
    }

    public static bool anyKeyDown
    {
        get { return enableInput && UnityEngine.Input.anyKeyDown; }
    }

    public static int touchCount
    {
        get { return enableInput ? UnityEngine.Input.touchCount : 0; }
    }

    public static bool GetKeyDown(KeyCode key)
    {
        return enableInput && UnityEngine.Input.GetKeyDown(key);
    }

    public static bool GetButtonDown(string buttonName)
    {
        return enableInput && UnityEngine.Input.GetButtonDown(buttonName);
    }

    public static bool GetMouseButton(int button)
    {
        return enableInput && UnityEngine.Input.GetMouseButton(button);
    }

    public static Touch GetTouch(int index)
    {
        if (!enableInput)
            throw new System.ArgumentException("Index out of bounds.");
        return UnityEngine.Input.GetTouch(index);
    }
}
