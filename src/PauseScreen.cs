/*
 * Shows and hides a pause panel through Animator "In"/"Out" triggers with a menu sound, and passes
 * resume requests on to the Resume event's listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PauseScreen : MonoBehaviour
{
    public UnityEvent Resume;
    Animator animator;
    bool showing;

    public bool IsVisible
    {
        get
        {
            return showing;
        }
    }

    public void CallOnResume()
    {
        Resume.Invoke();
    }

    public void Hide()
    {
        // Already hidden: no sound or trigger again.
        if (!showing)
            return;
        
        MonoSingleton<SoundManager>.Instance.PlayMenuSound();
        showing = false;
        animator.SetTrigger("Out");
    }

    public void Show()
    {
        if (showing)
            return;
        
        MonoSingleton<SoundManager>.Instance.PlayMenuSound();
        showing = true;
        animator.SetTrigger("In");
    }
    
    void Awake()
    {
        // Show and Hide rely on this cached Animator.
        animator = GetComponent<Animator>();
    }
}
