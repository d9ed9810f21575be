/*
 * Drives the level-select screen. PopulateButtons fills one world's existing child LevelButtons
 * from level assets (Levels) and saved progress (LevelsStats), then snaps the scroll view to a
 * page. Clicks arrive through static LevelButton events, which are subscribed only while the
 * component is enabled. An open level starts GameManager.PlayGame after LoadDelay; an unlocked
 * level is first bought from the Bank, saved as open and then played. Start must run before
 * PopulateButtons, because Start fetches the sibling components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.UI.Extensions;


public class LevelsManager : MonoBehaviour 
{
    public Transform ButtonsContainer;
    LevelButton[] levelButtons;

    public ScrollSnap scrollSnap;
    public Text coinsText;
    
    GameObject[] buttons;
    public bool AllOpened = false;
	private int selectedWorld;

    Levels levels;
    LevelsStats stats;
    Bank bank;
    UnityAnalytics uanal;
    bool justClicked;
    /// <summary>
    /// Button kept non-interactable between a click and the delayed PlayGame call, then re-enabled
    /// and cleared.
    /// </summary>
    Button currentClicked;

    [Range(0, 2)]
    public float LoadDelay = 0.5f;

    void Start () 
    {               
        levels = GetComponent<Levels>();
        stats = GetComponent<LevelsStats>();
        bank = GetComponent<Bank>();
        uanal = GetComponent<UnityAnalytics>();
        AllOpened = Settings.instance.AllOpened;
        Debug.Log(this + " SelectedWorld: " + selectedWorld);
        Debug.Log(this);
    }


    void OnEnable()
    {
        LevelButton.OnLevelButtonClick += new LevelButton.LevelButtonClickHandler(LevelButton_OnLevelButtonClick);
        LevelButton.OnUnlockedLevelClick += new LevelButton.LevelButtonClickHandler(LevelButton_OnUnlockedLevelClick);
        Bank.BankCashFlow += Bank_BankCashFlow;
    }

    private void Bank_BankCashFlow(object sender, int Cash, bool VFX)
    {
        coinsText.GetComponent<Animator>().SetTrigger("Deposit");
        coinsText.text = Cash.ToString();
    }

    void OnDisable()
    {
        LevelButton.OnLevelButtonClick -= LevelButton_OnLevelButtonClick;
        LevelButton.OnUnlockedLevelClick -= LevelButton_OnUnlockedLevelClick;
        Bank.BankCashFlow -= Bank_BankCashFlow;
    }

    public void PopulateButtons(int world, int defPage)
    {
        coinsText.GetComponent<Animator>().SetTrigger("Deposit");
        coinsText.text = bank.Cash.ToString();

        selectedWorld = world;
        // There must be at least as many LevelButton children as the world has levels; button i
        // shows level i+1.
        levelButtons = ButtonsContainer.GetComponentsInChildren<LevelButton>();
        Debug.Log(this + " World: " + world);
        LevelButton.ButtonInfo b = new LevelButton.ButtonInfo();
        Levels.Info li;
        for (int i = 0; i < levels.GetLevelsCount(world); i++)
        {
            li = levels.GetLevelAsset(world, i);
            b.Time = stats.Worlds[world].Level[i].TimeString;
            b.Points = stats.Worlds[world].Level[i].Points;
            b.Bricks = li.Bricks;
            b.Stars = stats.Worlds[world].Level[i].Stars;
            b.Cost = li.Cost;
            b.World = world;
            b.Number = i + 1;

            // AllOpened overrides saved progress and shows every level open; otherwise Open wins
            // over Unlocked, and Unlocked wins over Locked.
            bool levelState = AllOpened ? AllOpened : stats.Worlds[world].Level[i].isOpen;
                
            if (levelState)
            {
                b.State = LevelButton.State.Open;
            }
            else
            {
                if (!levelState && stats.Worlds[world].Level[i].isUnlocked)
                {
                    b.State = LevelButton.State.Unlocked;
                }
                else
                {
                    b.State = LevelButton.State.Locked;
                }
            }
                        
            levelButtons[i].Set(i + 1, li.LevelImage, b);
        }
        SetPage(defPage);
    }
    
    public void SetPage(int page)
    {
        scrollSnap.enabled = true;
        // Pages outside 0 to 18 are clamped, so 25 goes to page 18.
        page = Mathf.Clamp(page, 0, 18);
        scrollSnap.ChangePage(page);
    }    
    
    void LevelButton_OnUnlockedLevelClick(object sender, LevelButton.ButtonInfo bi)
    {
        currentClicked = (Button)sender;
        //Unlock   
        if (bank.Cash >= bi.Cost)
        {
            // Progress changes only when Take reports success. The stat is marked open and saved
            // before the button is refreshed and the level is played.
            if (bank.Take(bi.Cost, this))
            {
                bi.State = LevelButton.State.Open;
                stats.Worlds[selectedWorld].Level[bi.Number - 1].Open();
                stats.Save();
                levelButtons[bi.Number-1].Open();
                uanal.LevelBuy(selectedWorld, bi.Number - 1,bank.Cash);
                currentClicked.interactable = false;
                LevelButton_OnLevelButtonClick(sender, bi); //play

            }
        }
        else
        {
            // When cash is short, dialog 5 is shown instead.
            GetComponent<GameManager>().ShowDialog(5);
        }
    }
    
    void LevelButton_OnLevelButtonClick(object sender, LevelButton.ButtonInfo bi)
    {
        currentClicked = (Button)sender;
        currentClicked.interactable = false;
        // Buttons are numbered from 1, so the zero-based level index is Number - 1.
        StartCoroutine(PlayGame(bi.Number- 1));
		GameObject.Find ("SFX").GetComponent<Sounds> ().PlayUIclick ();
        Debug.Log(this + "Click no: " + (bi.Number - 1).ToString());
    }

    IEnumerator PlayGame(int val)
    {        
        // For LoadDelay seconds the clicked button stays non-interactable, so a second click on it
        // cannot start another load.
        yield return new WaitForSeconds(LoadDelay);
        GetComponent<GameManager>().PlayGame(val);
        currentClicked.interactable = true;
        currentClicked = null;
    }
}
