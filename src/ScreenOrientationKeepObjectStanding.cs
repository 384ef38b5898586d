/*
 * Each frame, sets the object's local rotation to its starting rotation combined with how far the
 * main camera's local rotation has turned from a reference. The reference is the camera's rotation
 * at Awake, or identity when useIdentity is set.
 */
using UnityEngine;

public class ScreenOrientationKeepObjectStanding : MonoBehaviour
{
	Quaternion objectLocalRotation;
	Quaternion cameraLocalRotation;
	Transform cameraTransform;

	[Tooltip("The camera reference orientation will always be the Quaternion.indentity. This means a rotation of (0, 0, 0) in world space")]
	public bool useIdentity = false;


	void Awake()
	{
		objectLocalRotation = transform.localRotation;
        cameraTransform = Camera.main.transform;
		if (useIdentity)
		{
			cameraLocalRotation = Quaternion.identity;
		}
		else
		{
			cameraLocalRotation = cameraTransform.localRotation;
		}
	}

    void Update()
    {
		// If the camera has been destroyed there is nothing to follow, so the component switches
		// itself off.
		if (!cameraTransform)
		{
			enabled = false;
			return;
		}

		transform.localRotation = objectLocalRotation * (Quaternion.Inverse(cameraLocalRotation) * cameraTransform.localRotation); 
	}
}
