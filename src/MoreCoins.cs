/*
 * Only holds a Text and a Button assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreCoins : MonoBehaviour 
{
    public Text text;
    public Button adbtn;

}
