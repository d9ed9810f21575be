/*
 * Opens and closes a dialog through the animator bool "isOpen", and lets its CanvasGroup take
 * input only while the base layer is in the DialogShow state and isInteractabe is set. Update
 * recomputes this every frame, so clicks stay blocked during show and hide transitions.
 */
using UnityEngine;

public class DialogMenu : MonoBehaviour {

   CanvasGroup canvasGroup;
   Animator animator;
   public bool isInteractabe = true;

   void Awake()
   {
       canvasGroup = GetComponent<CanvasGroup>();
       animator = GetComponent<Animator>();
       RectTransform rectTransform = GetComponent<RectTransform>();
       // Zero offsets make the rect's edges coincide with its anchors, so with stretched anchors
       // it fills the parent.
       rectTransform.offsetMax = rectTransform.offsetMin = Vector2.zero;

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

    void Update()
    {
        AnimatorStateInfo animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);

        if (!animatorStateInfo.IsName("DialogShow"))
        {
            canvasGroup.interactable = canvasGroup.blocksRaycasts = false;
            return;
        }

        if (!isInteractabe)
        {
            canvasGroup.interactable = canvasGroup.blocksRaycasts = false;
            return;
        }
        canvasGroup.interactable = canvasGroup.blocksRaycasts = true;
    }



}
