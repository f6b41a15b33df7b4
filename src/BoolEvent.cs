/*
 * Lets Unity serialize an event carrying one bool, so listeners can be assigned in the Inspector.
 */
using UnityEngine.Events;

[System.Serializable]
public class BoolEvent : UnityEvent<bool> { }
