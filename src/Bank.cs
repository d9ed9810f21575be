/*
 * Keeps the player's coin balance and stores it in PlayerPrefs under "BankVault" as the base64
 * text of a single 4-byte integer. Awake loads the balance, and every Put or Take saves it again
 * at once. Listeners follow the balance through the static BankCashFlow event, which passes a
 * sender, the new balance and a flag asking for visual effects. A rewarded ad that plays to the
 * end resets the Settings session counter and runs Lottery, which opens dialog 3 on the
 * GameManager and plays a random coin win.
 */
using UnityEngine;
using System.IO;
using System;
using UnityEngine.Advertisements;


public class Bank : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awoken Bank is the one every caller reaches.
    /// </summary>
    public static Bank instance;
    [Range(1, 10)]
    public int LotteryRange;

    public int Cash { get; private set; }
    GameManager gm;

    /// <summary>
    /// One options object is reused for every rewarded ad, and its callback is set again before
    /// each Show.
    /// </summary>
    ShowOptions options = new ShowOptions();

    public delegate void BankOperation(object sender, int Cash, bool VFX);
    public static event BankOperation BankCashFlow;
    
    // Use this for initialization
    void Awake () {
        instance = this;
        // Loading here rather than in Start sets Cash before any other component's Start reads it;
        // with no saved data Cash stays 0.
        Load();
	}

    /// <summary>
    /// Broadcasting with VFX false lets the UI show the starting balance without playing effects.
    /// </summary>
    void Start()
    {
        // UI
        if (BankCashFlow != null)
            BankCashFlow(this, Cash, false);

        // Lottery depends on this lookup, so it does nothing before Start or when no GameManager
        // sits on the same object.
        gm = GetComponent<GameManager>();
    }

    /// <summary>
    /// The deposit is always saved, but listeners hear about it only when VFX is true; a silent
    /// deposit can be announced later through Trigger.
    /// </summary>
    public void Put(int count, bool VFX)
    {
        Debug.Log(this + "PUT: " + count);
        Cash += count;
        Save();

        if (VFX)
            if (BankCashFlow != null)
                BankCashFlow(this, Cash, VFX);

    }

    public void Lottery()
    {
        if (gm != null)
        {
            gm.ShowDialog(3); // show win coins panel
            // Unity's integer Random.Range excludes its upper bound, so with LotteryRange 5 the
            // win is 1 to 4.
            gm.Dialogs[3].GetComponent<WinCoins>().Play(UnityEngine.Random.Range(1, LotteryRange));

        }
    }

    public void Trigger()
    {
        if (BankCashFlow != null)
            BankCashFlow(this, Cash, true);
    }
    /// <summary>
    /// Succeeds only when the balance covers count, and on success it reports the caller's sender
    /// rather than the bank.
    /// </summary>
    public bool Take(int count, object sender)
    {
        if (count <= Cash)
        {
            Debug.Log(this + "TAKE: " + count);
            Cash -= count;
            Save();
            if (BankCashFlow != null)
                BankCashFlow(sender, Cash, true);
                return true;
        }

        return false;
    }

    public void Save()
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);
        // BinaryWriter writes the int as 4 bytes, so ms.Length is 4 and the base64 string is 8
        // characters.
        bw.Write(Cash);
        bw.Flush();
        string encoded = Convert.ToBase64String(ms.ToArray());
        PlayerPrefs.SetString("BankVault", encoded);
        Debug.Log(string.Format("BankReserve Saved,lenght: {0}, count: {1}", ms.Length, encoded.Length));
    }

    public bool Load()
    {
        string data = PlayerPrefs.GetString("BankVault");
        if (data != string.Empty)
        {
            byte[] bytes = Convert.FromBase64String(data);
            // Any stored value that does not decode to exactly 4 bytes is rejected, and Cash keeps
            // its current value.
            if (bytes.Length != sizeof(int))
                return false;
            MemoryStream ms = new MemoryStream(bytes);
            BinaryReader br = new BinaryReader(ms);
            Cash = br.ReadInt32();
            return true;
        }
        return false;
    }

    public void Reset()
    {
     

        PlayerPrefs.SetString("BankVault", string.Empty);

        // With an empty stored string Load changes nothing, which is why Cash is set to 0
        // explicitly afterwards; no event is raised.
        Load();
        Cash = 0;
    }


    /// <summary>
    /// The analytics call runs even when no ad is ready, and the reward arrives only through
    /// HandleShowResult.
    /// </summary>
    public void ShowRewardedAd()
    {
        // set analitics on
        GetComponent<UnityAnalytics>().PlayAd(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, Cash);

        // Show Rewarded advertisement
        if (Advertisement.IsReady("rewardedVideo"))
        {
            options.resultCallback = HandleShowResult;
           
            Advertisement.Show("rewardedVideo",options);
        }

    }

    /// <summary>
    /// Shows the "video" placement with no callback, so watching it grants nothing.
    /// </summary>
    public void ShowSkipAd()
    {
        if (Advertisement.IsReady("video"))
        {
         
            Advertisement.Show("video");
        }
    }
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // Only a finished ad resets the session and grants the lottery; skipped and failed
                // ads just log.
                Settings.instance.Session = 0;
                Lottery();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }


}
