/*
 * Singleton overlay that is moved to its parent's origin and shown, or hidden, by toggling its
 * GameObject, with IsShowing tracking that state.
 */
using UnityEngine;

public class AsyncRequestScreen : MonoSingleton<AsyncRequestScreen>
{
	public bool IsShowing { get; private set; }
	private bool busy;

	public void Hide()
	{
		gameObject.SetActive(false);
		IsShowing = false;
	}

	public void Show()
	{
		GetComponent<RectTransform>().localPosition = Vector3.zero;
		GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		gameObject.SetActive(true);
		IsShowing = true;
	}
}
