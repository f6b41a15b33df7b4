using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Screen-space hover tooltip. Position is recomputed every LateUpdate, and visibility is a
/// four-state alpha fade driven from Update.
/// </summary>
public class Tooltip : MonoSingleton<Tooltip>
{
    [SerializeField]
    private Transform anchor;
    private TooltipAnimationState animationState;
    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private LocalizedTextBoxPro label;
    [SerializeField]
    private int largeWidth;
    private Vector3 mouse;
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
    [SerializeField]
    private float cancelDistance = 100f;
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

    public void Show(string text, bool small)
    {
        // Null or empty text leaves the tooltip in whatever state it was in, so a stale message
        // can stay visible.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        this.label.text = text;
        if (small)
        {
            this.rectTransform.sizeDelta = new Vector2((float)this.smallWidth, this.rectTransform.sizeDelta.y);
            this.label.center = true;
        }
        else
        {
            this.rectTransform.sizeDelta = new Vector2((float)this.largeWidth, this.rectTransform.sizeDelta.y);
            this.label.center = false;
        }
        // Checked again after assignment because the localized text box may resolve the key to an
        // empty string.
        if (string.IsNullOrEmpty(this.label.text))
        {
            return;
        }
        this.FollowMouse();
        // Remembers where the pointer was when shown. LateUpdate hides the tooltip once the
        // pointer moves more than cancelDistance from here.
        this.mouse = Input.mousePosition;
        this.StartCoroutine(this.DelayedShow());
    }

    /// <summary>
    /// Waits two frame ends so the new width and text can be laid out before the fade starts.
    /// Otherwise the box could appear briefly at its old size.
    /// </summary>
    private IEnumerator DelayedShow()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        this.animationState = TooltipAnimationState.Showing;
    }

    private void FollowMouse()
    {
        Vector2 vector;
        // Converts the mouse and the top-right screen corner into canvas world space, so clamping
        // works for any canvas scale or camera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.canvas.transform as RectTransform, Input.mousePosition, this.canvas.worldCamera, out vector);
        Vector3 vector2 = this.canvas.transform.TransformPoint(vector);
        Vector2 vector3;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.canvas.transform as RectTransform, new Vector2((float)Screen.width, (float)Screen.height), this.canvas.worldCamera, out vector3);
        Vector3 vector4 = this.canvas.transform.TransformPoint(vector3);
        Vector3 vector5 = this.canvas.transform.TransformVector(this.rectTransform.sizeDelta);
        Vector3 vector6 = this.canvas.transform.TransformVector(this.anchor.transform.localPosition);
        // Offsets by the anchor so the pointer lands on the anchor point, not on the pivot.
        vector2 -= vector6;
        this.triangle.transform.localPosition = new Vector3(this.originalTriangleLocalPosition.x, this.triangle.transform.localPosition.y, this.triangle.transform.localPosition.z);
        this.triangleTop.transform.localPosition = new Vector3(this.originalTopTriangleLocalPosition.x, this.triangleTop.transform.localPosition.y, this.triangleTop.transform.localPosition.z);
        bool active = false;
        float num = 0f;
        bool flag = false;
        // The left edge clamps to zero and sets flag without setting num. The triangle then stays
        // at its original x because Translate moves it by 0.
        if (vector2.x < 0f)
        {
            flag = true;
            vector2.x = 0f;
        }
        if (vector2.y < 0f)
        {
            vector2.y = 0f;
        }
        // On right overflow the box is pushed back inside the screen. num is the overflow, for
        // example 1300 + 200 - 1440 = 60. The triangle is later moved right by 60 so it still
        // points at the cursor.
        if (vector2.x + vector5.x >= vector4.x)
        {
            flag = true;
            num = vector2.x + vector5.x - vector4.x;
            vector2.x = vector4.x - vector5.x;
        }
        // At the top edge the box flips below the cursor, moving by its height plus a 45-unit gap.
        // The top triangle replaces the bottom one.
        if (vector2.y + vector5.y >= vector4.y)
        {
            vector2.y -= vector5.y + 45f;
            active = true;
        }
        base.transform.position = vector2;
        if (flag)
        {
            this.triangle.transform.Translate(num, 0f, 0f);
            this.triangleTop.transform.Translate(num, 0f, 0f);
        }
        this.triangle.SetActive(!active);
        this.triangleTop.SetActive(active);
    }

    private void LateUpdate()
    {
        this.FollowMouse();
        if (Vector3.Distance(Input.mousePosition, this.mouse) > this.cancelDistance)
        {
            this.Hide();
        }
    }

    /// <summary>
    /// Caches the triangles' x positions, because FollowMouse resets the triangles to them before
    /// each edge shift.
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
                // Alpha changes by deltaTime/speed each frame, so a full fade takes speed seconds
                // (0.25 s by default).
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
