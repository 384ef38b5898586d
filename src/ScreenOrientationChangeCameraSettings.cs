/*
 * Switches a camera between two sets of projection and placement values by screen orientation. The
 * values the camera has at Awake are used when the orientation equals defaultMode, and the
 * serialized other-mode values are used for the opposite orientation. Awake must capture before
 * Start applies anything, or the default values would be lost.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Camera))]
public class ScreenOrientationChangeCameraSettings : MonoBehaviour
{
	[Serializable]
	public class CameraSettings
	{
		public bool orthographic;
		public float orthographicSize;
		public float fieldOfView;
		public Vector3 localPosition;
		public Quaternion localRotation;

		public void Copy(Camera camera)
		{
			orthographic		= camera.orthographic;
			orthographicSize	= camera.orthographicSize;
			fieldOfView 		= camera.fieldOfView;
			Transform transform 	= camera.transform;
			localPosition	= transform.localPosition;
			localRotation 	= transform.localRotation;
		}

		public void Restore(Camera camera, bool keepTransform)
		{
			camera.orthographic 	= orthographic;
			camera.orthographicSize	= orthographicSize;
			camera.fieldOfView 		= fieldOfView;
			if (!keepTransform)
			{
				Transform transform 	= camera.transform;
				transform.localPosition	= localPosition;
				transform.localRotation = localRotation;
			}
		}
	}

	Camera activeCamera;
	public OrientationType defaultMode;
	/// <summary>
	/// This is not serialized because it is refilled from the live camera in every Awake, so it
	/// always holds the scene's authored camera.
	/// </summary>
	[NonSerialized] public CameraSettings currentModeCameraSettgins = new CameraSettings();
	public CameraSettings otherModeCameraSettgins = new CameraSettings();
	/// <summary>
	/// When true, only orthographic, size and field of view are swapped, and position and rotation
	/// stay as they are.
	/// </summary>
	public bool keepTransform = true;

	void Awake ()
	{
		activeCamera = GetComponent<Camera>();
		currentModeCameraSettgins.Copy(activeCamera);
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
    /// Unity calls this when the component is added or reset. It seeds the other-mode set from the
    /// camera as it stands, and turns transform swapping on.
    /// </summary>
    void Reset()
    {
		keepTransform = false;
		activeCamera = GetComponent<Camera>();
		otherModeCameraSettgins.Copy(activeCamera);
    }

	/// <summary>
	/// For example, with defaultMode Portrait on a 1920x1080 screen the orientation is Landscape,
	/// so the other-mode values are restored.
	/// </summary>
	void OrientationChangedEvent(OrientationType activeOrientation)
	{
		if (activeOrientation != defaultMode)
		{
			otherModeCameraSettgins.Restore(activeCamera, keepTransform);
		}
		else
		{
			currentModeCameraSettgins.Restore(activeCamera, keepTransform);
		}
	}
}
