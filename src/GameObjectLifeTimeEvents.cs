/*
 * Exposes Awake, OnEnable and OnDisable as UnityEvents set in the inspector, invoking each one
 * when Unity sends the matching message.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameObjectLifeTimeEvents : MonoBehaviour
{
    public UnityEvent awake = new UnityEvent();
    public UnityEvent onEnable = new UnityEvent();
    public UnityEvent onDisable = new UnityEvent();

    void Awake()
    {
        awake.Invoke();
    }

    void OnEnable()
    {
        onEnable.Invoke();
    }

    void OnDisable()
    {
        onDisable.Invoke();
    }
}
