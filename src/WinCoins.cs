/*
 * Shows a coin win: turns on one coin image per coin up to three, prints the total, stops this
 * object's audio and deposits the coins in the bank.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinCoins : MonoBehaviour {

    public Text WinText;

    public Image[] coins;

    int Cash;
    public void Play( int count)
    {
        // GameOver replaces this message within the same call.
        WinText.text =  "Please Wait...";
        Cash = count;
        GameOver();
    }

    void GameOver()
    {


        coins[0].enabled = Cash >= 1 ? true : false;
        coins[1].enabled = Cash >= 2 ? true : false;
        coins[2].enabled = Cash >= 3 ? true : false;

        WinText.text = "You Won  " + Cash.ToString() + " Coins!";
        GetComponent<AudioSource>().Stop();

        
        Bank.instance.Put(Cash, false);
        Bank.instance.Trigger();

    }
}
