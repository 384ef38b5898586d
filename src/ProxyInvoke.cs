/*
 * Raises the events list through the single public method Inoke.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProxyInvoke : MonoBehaviour
{
    public UnityEvent events = new UnityEvent();

    public void Inoke() {
        events.Invoke();
    }
}
