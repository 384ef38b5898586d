using UnityEngine;

/// <summary>
/// The scene's news panel: its object is shown when a level ends and hidden otherwise.
/// </summary>
public class NewsDisplay : MonoBehaviour
{
    static NewsDisplay instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public static void Show()
    {
        if (instance)
            instance.gameObject.SetActive(true);
    }

    public static void Hide()
    {
        if (instance)
            instance.gameObject.SetActive(false);
    }
}
