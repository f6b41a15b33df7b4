/*
 * Invokes onClick when the Toggle on this object is clicked while not interactable, so a disabled
 * tab can still respond.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
public class TabInactiveClick : MonoBehaviour, IPointerClickHandler
{

	public UnityEvent onClick;

	Toggle toggle;

	void Awake()
	{
		toggle = GetComponent<Toggle>();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if( !toggle.interactable )
			onClick.Invoke();
	}
	
}
