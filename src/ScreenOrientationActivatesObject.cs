/*
 * Shows the landscape object when the screen is wider than tall and the portrait object otherwise.
 * A square screen counts as portrait. The shape is applied once in Awake and then again on every
 * orientation event while enabled.
 */
using UnityEngine;

public class ScreenOrientationActivatesObject : MonoBehaviour
{
	public GameObject portrait;
	public GameObject landscape;

	void Awake ()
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

	void OrientationChangedEvent(OrientationType activeOrientation)
	{
		bool isLandscape = activeOrientation == OrientationType.Landscape;
		landscape	.SetActive(isLandscape);
		portrait	.SetActive(!isLandscape);
	}
}
