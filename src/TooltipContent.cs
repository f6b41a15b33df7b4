/*
 * Puts a hover delay on a UI element for the shared Tooltip. Pointer enter resets the timer and
 * starts counting. Once waitTime has passed, Update calls Show once with this element's text and
 * size. Pointer exit or a press stops counting and hides the tooltip.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TooltipContent : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    private bool counting;
    public bool small;
    public string text;
    private float timer;
    /// <summary>
    /// The hover delay in seconds before the tooltip is requested.
    /// </summary>
    private float waitTime = 0.5f;

    public void OnPointerDown(PointerEventData eventData)
    {
        // Uses InstanceWithoutCreate so that hovering never creates a Tooltip; it acts only when
        // one already exists.
        if (MonoSingleton<Tooltip>.InstanceWithoutCreate != null)
        {
            MonoSingleton<Tooltip>.InstanceWithoutCreate.Hide();
        }
        this.counting = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.timer = 0f;
        this.counting = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (MonoSingleton<Tooltip>.InstanceWithoutCreate != null)
        {
            MonoSingleton<Tooltip>.InstanceWithoutCreate.Hide();
        }
        this.counting = false;
    }

    private void Update()
    {
        if (this.counting)
        {
            this.timer += Time.deltaTime;
            if (this.timer >= this.waitTime)
            {
                // counting is cleared first, so Show is requested once per hover.
                this.counting = false;
                if (MonoSingleton<Tooltip>.InstanceWithoutCreate != null)
                {
                    MonoSingleton<Tooltip>.InstanceWithoutCreate.Show(this.text, this.small);
                }
            }
        }
    }
}
