/*
 * Works like the main menu panel but only toggles blocksRaycasts and leaves the CanvasGroup's
 * interactable flag alone. Raycasts are blocked unless the MainMenuShow state plays and
 * isInteractabe is true.
 */
using UnityEngine;

public class MainMenuGamePlay : MonoBehaviour 
{
    CanvasGroup canvasGroup;
    Animator animator;
    public bool isInteractabe = true;

	// Use this for initialization
	void Awake () 
    {
        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
        RectTransform rect = GetComponent<RectTransform>();
        // Zeroed offsets stretch the rect to its anchors.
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
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("MainMenuShow"))
        {
            canvasGroup.blocksRaycasts = false;
        }
        else if (!isInteractabe)
        {
            canvasGroup.blocksRaycasts = false;
        }
        else
        {
            canvasGroup.blocksRaycasts = true;
        }
	}
}
