using UnityEngine;

public class Menu : MonoBehaviour 
{
    /// <summary>
    /// Must match an Animator state's name; the menu takes input only while that state plays.
    /// </summary>
    public string OpenAnimation;

    CanvasGroup canvasGroup;
    Animator animator;

	// Use this for initialization
	void Awake () 
    {
        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
        RectTransform rect = GetComponent<RectTransform>();
        rect.offsetMax = rect.offsetMin = Vector2.zero;
    }

    public bool IsOpen
    {
        get
        {
            return animator.GetBool("isOpen");
        }

        set
        {
            animator.SetBool("isOpen", value);
        }
    }

	// Update is called once per frame
	void Update () 
    {
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName(OpenAnimation))
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
        else
        {
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }
	}
}
