/*
 * Swaps an object's local position, rotation and scale between two stored sets by screen
 * orientation. The transform present at Awake applies when the orientation matches defaultMode,
 * and the serialized other set applies otherwise. Start applies the current orientation once, and
 * later changes arrive through the orientation event while enabled.
 */
using UnityEngine;
using System;

public class ScreenOrientationChangeGameObjectSettings : MonoBehaviour
{
	[Serializable]
	public class GameObjectSettings
	{
		public Vector3 localPosition;
		public Vector3 localScale;
		public Quaternion localRotation;

		public void Copy(GameObject gameObject)
		{
			Transform transform 	= gameObject.transform;
			localPosition 	= transform.localPosition;
			localRotation 	= transform.localRotation;
			localScale 		= transform.localScale;
		}

		public void Restore(GameObject gameObject)
		{
			Transform transform 	= gameObject.transform;
			transform.localPosition 	= localPosition;
			transform.localRotation 	= localRotation;
			transform.localScale 		= localScale;
		}
	}

	public OrientationType defaultMode;
	/// <summary>
	/// This is captured at Awake rather than saved, so it always reflects the transform as authored
	/// in the scene.
	/// </summary>
	[NonSerialized] public GameObjectSettings currentMode = new GameObjectSettings();
	public GameObjectSettings otherMode = new GameObjectSettings();

	void Awake ()
	{
		currentMode.Copy(gameObject);
	}

	void Start ()
	{
		OrientationChangedEvent(Orientation.currentOrientation);
	}

    void OnEnable()
    {
		Orientation.onOrientationChanged += OrientationChangedEvent;
    }

    void OnDisable()
    {
		Orientation.onOrientationChanged -= OrientationChangedEvent;
    }

    /// <summary>
    /// Unity calls this when the component is added or reset, so the other set starts as a copy of
    /// the current transform.
    /// </summary>
    void Reset()
    {
		otherMode.Copy(gameObject);
    }

	void OrientationChangedEvent(OrientationType activeOrientation)
	{
		if (activeOrientation != defaultMode)
		{
			otherMode.Restore(gameObject);
		}
		else
		{
			currentMode.Restore(gameObject);
		}
	}
}
