/*
 * Shows an icon and a message in a panel. One overload wires the button to raise the static
 * OnInfoButtonClick event with the message type, and the other only removes the button's runtime
 * listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPanel : MonoBehaviour
{
    public delegate void InfoButtonClickHandler(GameManager.InfoMessageType imt);
    public static event InfoButtonClickHandler OnInfoButtonClick;

    public Sprite[] icons;
    public Image imageHolder;
    public Text infoText;
    public Button button;

    public void ShowInfo(int type, string text, GameManager.InfoMessageType imt)
    {
        // The earlier message's listener goes first, so the event is raised once per click.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            OnInfoButtonClick(imt);
        });

        imageHolder.sprite = icons[type];
        infoText.text = text;
    }

    public void ShowInfo(int type, string text)
    {
        // Drops any listener from the other overload, so a click cannot raise an earlier message
        // type.
        button.onClick.RemoveAllListeners();
        imageHolder.sprite = icons[type];
        infoText.text = text;
    }
}
