/*
 * Ties a menu panel's input to its Animator. IsOpen drives the isOpen parameter, and each frame
 * the CanvasGroup accepts input only while the MainMenuShow state plays.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour 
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
        // Zeroed offsets make the rect fill its anchors exactly.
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
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
        else if (!isInteractabe)
        {
            // When isInteractabe is false, only raycasts are blocked; interactable keeps its
            // previous value.
            canvasGroup.blocksRaycasts = false;
        }
        else
        {
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }
	}
}
