using UnityEngine.Events;

/// <summary>
/// Serializable so Unity can show and store a float-carrying event in the inspector.
/// </summary>
[System.Serializable]
public class UnityEventFloat : UnityEvent<float> { }
