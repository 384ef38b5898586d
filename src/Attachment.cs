/*
 * Keeps an object on at most one Connection. Assigning currentConnection removes it from the old
 * connection's attachment set and adds it to the new one; null detaches it.
 */
using System;
using UnityEngine;


public class Attachment : MonoBehaviour
{
    [NonSerialized] Connection _currentConnection;
    [NonSerialized] public Quadrant quadrant;
    public Connection currentConnection {
        get {
            return _currentConnection; 
        }
        set {
            if (_currentConnection) {
                _currentConnection.RemoveAttachment(this);
            }
            _currentConnection = value;
            if (_currentConnection) {
                _currentConnection.AddAttachment(this);
            }
        }
    }
}
