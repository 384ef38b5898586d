using UnityEngine;
using System;

public class Orientation : MonoBehaviour
{
	private static Orientation _instance;
	OrientationType activeOrientation;

	public static OrientationType currentOrientation
	{
		// A square screen counts as portrait.
		get { return Screen.width > Screen.height ? OrientationType.Landscape : OrientationType.Portrait; }
	}

	private static event Action<OrientationType> _onOrientationChanged;
	public static event Action<OrientationType> onOrientationChanged
	{
		add 
		{ 
			// Subscribing creates the hidden instance, so the event only fires once someone
			// listens; the first listener is added before it, so its Awake reaches that listener.
			_onOrientationChanged += value; 
			Instance(); 
		}

		remove 
		{ 
			_onOrientationChanged -= value; 
		}
	}

	private static Orientation Instance()
    {
        if (!_instance)
        {
			GameObject gameObject = new GameObject("Orientation");
            // Kept across scene loads so detection continues after scene changes.
            DontDestroyOnLoad(gameObject);
            _instance = gameObject.AddComponent<Orientation>();
		}
        return _instance;
    }

	void Awake ()
	{
		activeOrientation = currentOrientation;

		// Fires once on creation so listeners registered before Awake get the initial orientation.
		if (_onOrientationChanged != null)
			_onOrientationChanged(activeOrientation);
	}
	
	void Update () 
	{
		if (activeOrientation != currentOrientation)
		{
			activeOrientation = currentOrientation;
			if (_onOrientationChanged != null)
				_onOrientationChanged(activeOrientation);
		}
	}
}
