/*
 * Pressing schedules OnLongPress after holdTime seconds, and releasing or leaving the object
 * cancels it, so onLongPress fires only when the pointer stays down on the object for the full
 * hold time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ButtonLongPress : MonoBehaviour
,IPointerDownHandler
,IPointerUpHandler
,IPointerExitHandler
{

    [SerializeField] [Tooltip("How long must pointer be down on this object to trigger a long press")]private float holdTime = 1f;
    public UnityEvent onLongPress = new UnityEvent();


    public void OnPointerDown(PointerEventData eventData)
    {
        
        Invoke("OnLongPress", holdTime);
    }

    public void OnPointerUp(PointerEventData eventData)
    {

        CancelInvoke("OnLongPress");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        CancelInvoke("OnLongPress");
    }

    private void OnLongPress()
    {
        onLongPress.Invoke();
    }

}
