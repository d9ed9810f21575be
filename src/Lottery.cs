/*
 * Awards a random coin prize. Play picks an amount from low up to but not including high, deposits
 * it in the Bank, shows the win text and fires one Show animation per coin. Close reports a false
 * answer to OnDialogAnswer subscribers.
 */
using UnityEngine;
using UnityEngine.UI;


public class Lottery : MonoBehaviour 
{
    public Text WinText;
    public Image BackImage;
    int Cash;
    float angle = 0;
    public Animator[] anims;

    int DepositCount = 0;

    public delegate void LotteryDialog(bool answer);

    public static event LotteryDialog OnDialogAnswer;

    public void Play(int low, int high)
    {
        WinText.text = "Please Wait...";
        Cash = Random.Range(low,high);
        WinWin();
    }

    bool Win = true;

    public void WinWin()
    {
        DepositCount = 0;
        WinText.text = "You Won  " + Cash.ToString() + " Coins!";
        WinText.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
        GetComponent<AudioSource>().Stop();
        Bank.instance.Put(Cash,false);
        Win = true;

        for (int i = 0; i < Cash; i++)
        {
            anims[i].SetTrigger("Show");
        }
        Bank.instance.Trigger();
    }

    public void Close()
    {
        OnDialogAnswer(false);
    }
	
}
