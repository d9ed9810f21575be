/*
 * Shows an icon chosen by index from icons together with a message, and reports the user's yes or
 * no to the subscribers of the static OnDialogAnswer event.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogPanel : MonoBehaviour {

    public Sprite[] icons;
    public Image imageHolder;
    public Text infoText;

    public delegate void DialogSelected(bool answer);
    public static event DialogSelected OnDialogAnswer;
    

    public void ShowDialog(int type, string text)
    {
        // type must be a valid index into icons.
        imageHolder.sprite = icons[type];
        infoText.text = text;
    }

    public void Yes()
    {
        OnDialogAnswer(true);
    }

    public void No()
    {
        OnDialogAnswer(false);
    }
}
