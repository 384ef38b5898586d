/*
 * While input is enabled, Update raises the serialized event when any touch began this frame or
 * the left mouse button is down.
 */
using UnityEngine;
using UnityEngine.Events;

public class InvokeOnTouch : MonoBehaviour
{

    [SerializeField] private UnityEvent m_CustomEvents = new UnityEvent();

    private void Update()
    {
        if (!Input.enableInput)
        {
            return;
        }

        // GetMouseButton stays true each frame the button is held, so holding it raises the event
        // every frame, while a touch counts only in its Began phase.
        if (AnyTouch() || Input.GetMouseButton(0))
        {
            Invoke();
            return;
        }

    }

    private bool AnyTouch()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                return true;
            }
        }
        return false;
    }

    private void Invoke()
    {
        m_CustomEvents.Invoke();
    }
}
