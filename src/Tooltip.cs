/*
 * Displays a single shared tooltip box near the mouse cursor and fades it in and out. Show sets
 * the text and picks a width, places the box at the cursor and records the mouse position. After
 * two end-of-frame waits, DelayedShow sets the Showing state. Update turns the state into canvas
 * alpha one frame at a time. LateUpdate repositions the box every frame and calls Hide once the
 * cursor moves more than cancelDistance from the recorded position. FollowMouse keeps the box on
 * screen and chooses which of the two triangles is visible.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Tooltip : MonoSingleton<Tooltip>
{
    [SerializeField]
    private Transform anchor;
    /// <summary>
    /// Update reads this state to drive the fade. Outside Update, only DelayedShow (to Showing) and
    /// Hide (to Hiding) change it.
    /// </summary>
    private TooltipAnimationState animationState;
    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private LocalizedTextBoxPro label;
    [SerializeField]
    private int largeWidth;
    /// <summary>
    /// The screen-space mouse position at the time of the last Show call. LateUpdate measures
    /// cursor travel against it.
    /// </summary>
    private Vector3 mouse;
    /// <summary>
    /// Captured in Start. FollowMouse restores both triangles' x to these values before applying
    /// any shift, so the shift never builds up from frame to frame.
    /// </summary>
    private Vector3 originalTopTriangleLocalPosition;
    private Vector3 originalTriangleLocalPosition;
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private int smallWidth;
    [SerializeField]
    private GameObject triangle;
    [SerializeField]
    private GameObject triangleTop;
    /// <summary>
    /// Compared against the distance between two Input.mousePosition values, so it is measured in
    /// screen pixels.
    /// </summary>
    [SerializeField]
    private float cancelDistance = 100f;
    /// <summary>
    /// The duration of a full fade in seconds. Alpha changes by deltaTime / speed per frame, so
    /// 0.25 gives four alpha units per second.
    /// </summary>
    [SerializeField]
    private float speed = 0.25f;

    private enum TooltipAnimationState
    {
        Hidden,
        Showing,
        Normal,
        Hiding
    }

    /// <summary>
    /// Starts the fade-out and stops a pending DelayedShow. Update keeps lowering alpha until it
    /// reaches zero, then settles in Hidden.
    /// </summary>
    public void Hide()
    {
        this.StopAllCoroutines();
        animationState = TooltipAnimationState.Hiding;
    }

    /// <summary>
    /// Returns early on null or empty text, leaving the current state as it is. Otherwise the width
    /// is applied before FollowMouse, so on-screen clamping uses the new size.
    /// </summary>
    public void Show(string text, bool small)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        this.label.text = text;
        if (small)
        {
            this.rectTransform.sizeDelta = new Vector2(this.smallWidth, this.rectTransform.sizeDelta.y);
            this.label.center = true;
        }
        else
        {
            this.rectTransform.sizeDelta = new Vector2(this.largeWidth, this.rectTransform.sizeDelta.y);
            this.label.center = false;
        }
        if (string.IsNullOrEmpty(this.label.text))
        {
            return;
        }
        this.FollowMouse();
        this.mouse = Input.mousePosition;
        this.StartCoroutine(this.DelayedShow());
    }

    /// <summary>
    /// Waits until the end of the second frame before the fade starts. A Hide call during that
    /// window cancels it through StopAllCoroutines.
    /// </summary>
    private IEnumerator DelayedShow()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        this.animationState = TooltipAnimationState.Showing;
    }

    /// <summary>
    /// Converts the cursor and the screen's top-right corner into world space through the canvas
    /// rect. It then subtracts the anchor offset so that the anchor point, not the box origin,
    /// lands on the cursor.
    /// </summary>
    private void FollowMouse()
    {
        Vector2 mouseLocal;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.canvas.transform as RectTransform, Input.mousePosition, this.canvas.worldCamera, out mouseLocal);
        Vector3 position = this.canvas.transform.TransformPoint(mouseLocal);
        Vector2 cornerLocal;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.canvas.transform as RectTransform, new Vector2(Screen.width, Screen.height), this.canvas.worldCamera, out cornerLocal);
        Vector3 topRight = this.canvas.transform.TransformPoint(cornerLocal);
        // The size is converted with TransformVector so it is in the same world units as position
        // and topRight.
        Vector3 size = this.canvas.transform.TransformVector(this.rectTransform.sizeDelta);
        Vector3 anchorOffset = this.canvas.transform.TransformVector(this.anchor.transform.localPosition);
        position -= anchorOffset;
        // Resets the triangles' x each call; without this, Translate would add the shift again
        // every frame.
        this.triangle.transform.localPosition = new Vector3(this.originalTriangleLocalPosition.x, this.triangle.transform.localPosition.y, this.triangle.transform.localPosition.z);
        this.triangleTop.transform.localPosition = new Vector3(this.originalTopTriangleLocalPosition.x, this.triangleTop.transform.localPosition.y, this.triangleTop.transform.localPosition.z);
        bool active = false;
        float shift = 0f;
        bool clampedX = false;
        // The left edge clamps to zero and sets clampedX without setting shift. The triangle then
        // stays at its original x because Translate moves it by 0.
        if (position.x < 0f)
        {
            clampedX = true;
            position.x = 0f;
        }
        // Clamps the bottom edge only. Unlike a horizontal clamp, it does not move the triangles.
        if (position.y < 0f)
        {
            position.y = 0f;
        }
        // On right overflow the box is pushed back inside the screen. shift is the overflow, for
        // example 1300 + 200 - 1440 = 60. The triangle is later moved right by 60 so it still
        // points at the cursor.
        if (position.x + size.x >= topRight.x)
        {
            clampedX = true;
            shift = position.x + size.x - topRight.x;
            position.x = topRight.x - size.x;
        }
        // On top overflow, the box moves down by its own height plus 45 world units. active then
        // switches to the top triangle and hides the bottom one.
        if (position.y + size.y >= topRight.y)
        {
            position.y -= size.y + 45f;
            active = true;
        }
        base.transform.position = position;
        if (clampedX)
        {
            this.triangle.transform.Translate(shift, 0f, 0f);
            this.triangleTop.transform.Translate(shift, 0f, 0f);
        }
        this.triangle.SetActive(!active);
        this.triangleTop.SetActive(active);
    }

    /// <summary>
    /// Runs every frame, even while the tooltip is hidden.
    /// </summary>
    private void LateUpdate()
    {
        this.FollowMouse();
        // After the threshold is passed, Hide is called again each frame until the next Show
        // records a new mouse position.
        if (Vector3.Distance(Input.mousePosition, this.mouse) > this.cancelDistance)
        {
            this.Hide();
        }
    }

    /// <summary>
    /// Stores the triangle positions and starts fully transparent in Hidden.
    /// </summary>
    private void Start()
    {
        this.originalTopTriangleLocalPosition = this.triangleTop.transform.localPosition;
        this.originalTriangleLocalPosition = this.triangle.transform.localPosition;
        this.canvasGroup.alpha = 0f;
        this.animationState = TooltipAnimationState.Hidden;
    }

    private void Update()
    {
        switch (this.animationState)
        {
            case TooltipAnimationState.Hidden:
                this.canvasGroup.alpha = 0f;
                break;
            case TooltipAnimationState.Showing:
                // Example: with speed 0.25 and deltaTime 0.02, alpha rises by 0.08 per frame and
                // reaches 1 after 13 frames, where it clamps and switches to Normal.
                this.canvasGroup.alpha = this.canvasGroup.alpha + (Time.deltaTime / this.speed);
                if (this.canvasGroup.alpha >= 1f)
                {
                    this.canvasGroup.alpha = 1f;
                    this.animationState = TooltipAnimationState.Normal;
                }
                break;
            case TooltipAnimationState.Normal:
                this.canvasGroup.alpha = 1f;
                break;
            case TooltipAnimationState.Hiding:
                // Mirrors the Showing branch. It clamps at 0 and settles in Hidden, where alpha is
                // then held at 0.
                this.canvasGroup.alpha = this.canvasGroup.alpha - (Time.deltaTime / this.speed);
                if (this.canvasGroup.alpha <= 0f)
                {
                    this.canvasGroup.alpha = 0f;
                    this.animationState = TooltipAnimationState.Hidden;
                }
                break;
        }
    }
}
