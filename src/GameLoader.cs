/*
 * Runs the main menu scene: it loads level statistics, fills the world-select panel with stars,
 * points and opened counts, and switches menus and dialogs by toggling their IsOpen flags. Start
 * chooses what to show from Settings: the opening screen on a fresh launch, a world-unlocked
 * message, a closing message once every level of all three worlds is won, or the world list after
 * returning from play. Locks on the second and third worlds follow LevelsStats unless AllOpened
 * overrides them. SelectWorld loads scene world + 1 asynchronously while updating a progress
 * slider.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityStandardAssets.Utility;
using System.Collections.Generic;

public class GameLoader : MonoBehaviour
{

    public struct LevelButtonTemp
    {
        public string TextureData;
        public bool Open;
        public string Info;
        public int LevelNo;
    }

    [Header("MenuManager")]
    public bool ShowDranefenLogo;
    public MainMenu currentMenu;
    /// <summary>
    /// Indices used here: 0 is the main menu, 1 the world list, 3 the opening screen.
    /// </summary>
    public MainMenu[] Menus;
    public DialogMenu currentDialog;
    /// <summary>
    /// Dialogs[0] carries an InfoPanel and Dialogs[2] a Lottery.
    /// </summary>
    public DialogMenu[] Dialogs;
    public Slider loadProgress;
   
  
    LevelsStats stats;
    PlayGames play;

    [Header("WorldSelect")]
    public Transform[] worldButton;
    public ParticleSystem[] worldParticle;
    public Sprite[] worldButtonLocked;
    public Sprite[] worldButtonUnlocked;
    public Text[] worldStars;
    public Text[] worldOpened;
    public Text[] worldTime;

    public static GameLoader instance;

    private int selectedWorld;
    public int selectedLevel;
    public bool AllOpened;

    public string[] WorldName;

    /// <summary>
    /// Re-initialises stats for 3 worlds and the current level count, reloads them, empties the
    /// BankVault preference and redraws the panel; Update calls it on Backspace in the editor.
    /// </summary>
    private void ClearStats()
    {
        stats.Init(3, GameManager.LevelsCount);
        Debug.Log("Stats INIT, New LevelsCount: " + GameManager.LevelsCount);
        stats.Load();
        PlayerPrefs.SetString("BankVault", string.Empty );
        UpdateWorldsStats();
        AllOpen(AllOpened);

    }


    void OnEnable()
    {
        InfoPanel.OnInfoButtonClick += InfoPanel_OnInfoButtonClick;
    }

  

    void OnDisable()
    {
        InfoPanel.OnInfoButtonClick -= InfoPanel_OnInfoButtonClick;
    }

    /// <summary>
    /// World1Unlocked replays the effect on button 0 (the second world) and World2Unlocked on
    /// button 1 (the third).
    /// </summary>
    void InfoPanel_OnInfoButtonClick(GameManager.InfoMessageType type)
    {
        if(type == GameManager.InfoMessageType.World1Unlocked)
        {
            UnlockWorld(0);
        }
        if (type == GameManager.InfoMessageType.World2Unlocked)
        {
            UnlockWorld(1);
        }
       
    }

    /// <summary>
    /// With Overide set, it opens worlds 2 and 3 in stats and plays both unlock effects; otherwise
    /// it shows LOCKED and blanks the stars and points of each world still closed. Buttons follow
    /// stats only while Settings.WorldUnlocked is negative, so during Start with a pending unlock
    /// message they keep their current state.
    /// </summary>
    void AllOpen(bool Overide)
    {
        Settings.instance.AllOpened = Overide;
        if(Overide == true)
        {
            stats.Worlds[1].OpenWorld();
            stats.Worlds[2].OpenWorld();
            UnlockWorld(0);
            UnlockWorld(1);
        }
        else
        {
            if (stats.Worlds[1].isOpen == false)
            {
                worldOpened[1].text = "LOCKED";
                worldStars[1].text = worldTime[1].text = string.Empty;
            }

            if (stats.Worlds[2].isOpen == false)
            {
                worldOpened[2].text = "LOCKED";
                worldStars[2].text = worldTime[2].text = string.Empty;
            }
        }
        if(Settings.instance.WorldUnlocked<0)
        {
            worldButton[0].GetComponent<Button>().interactable = stats.Worlds[1].isOpen;        
            worldButton[1].GetComponent<Button>().interactable = stats.Worlds[2].isOpen;
            worldButton[0].GetComponent<Animator>().SetBool("Open", stats.Worlds[1].isOpen);
            worldButton[1].GetComponent<Animator>().SetBool("Open", stats.Worlds[2].isOpen);
        }


    }

    /// <summary>
    /// The quit check comes before the world-list check, so one Escape press on the world list
    /// returns to the main menu without also quitting.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (currentMenu == Menus[0])
            {
                Application.Quit();
            }
            if (currentMenu == Menus[1])
            {
                ShowMenu(Menus[0]);
            }
        }

        // Editor-only keys; switching AllOpened off does not close worlds that were already opened
        // in stats.
        if (Application.isEditor)
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                AllOpened = !AllOpened;
                UpdateWorldsStats();
            }
            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                ClearStats();
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                UnlockWorld(0);
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                UnlockWorld(1);
            }
        }

    }

    /// <summary>
    /// Effects only: the unlock trigger, the particles and the particle destroyer change no saved
    /// state.
    /// </summary>
    void UnlockWorld(int world)
    {
        worldButton[world].GetComponent<Animator>().SetTrigger("Unlock");      
        worldParticle[world].Play();
        worldParticle[world].GetComponent<ParticleSystemDestroyer>().enabled = true;

    }

    public void Start()
    {
        stats = GetComponent<LevelsStats>();
        play = GetComponent<PlayGames>();
        // play.Init runs only while Settings.instance.GPSOK is false.
        if(Settings.instance.GPSOK == false)
            play.Init();
        
        selectedWorld = 0;
        selectedLevel = 0;

        stats.Load();       

        // The first world is opened on every start, whatever was saved.
        stats.Worlds[0].OpenWorld();

        UpdateWorldsStats();

        Debug.Log("ReturnFromWorld: " + Settings.instance.ReturnFromWorld);

        // -1 marks a launch that is not a return from a world.
        if (Settings.instance.ReturnFromWorld == -1)
        {
            if (ShowDranefenLogo)
            {
                currentMenu = Menus[3];
                StartCoroutine(ShowStart());
            }
            else
            {
                currentMenu = Menus[0];
            }
            currentMenu.IsOpen = true;
        }
        else if(Settings.instance.WorldUnlocked>0 && Settings.instance.WorldUnlocked <3)
        {
            ShowMenu(Menus[1]);
            ShowDialog(0);
            // WorldUnlocked 1 gives "World 2" with WorldName[1], matching the second world's
            // button.
            string message = String.Format("Congratulations!\r\nWorld {0} ({1}) is now open!", Settings.instance.WorldUnlocked + 1, WorldName[Settings.instance.WorldUnlocked]);
            if (Settings.instance.WorldUnlocked == 1)
            {
                Dialogs[0].GetComponent<InfoPanel>().ShowInfo(0, message, GameManager.InfoMessageType.World1Unlocked);               
            }
            if (Settings.instance.WorldUnlocked == 2)
            {
                Dialogs[0].GetComponent<InfoPanel>().ShowInfo(0, message, GameManager.InfoMessageType.World2Unlocked);
            }
            // Cleared so the message shows only once; later calls to AllOpen then update the
            // buttons again.
            Settings.instance.WorldUnlocked = -1;

        }
        else if(Settings.instance.WorldUnlocked == 3 && 
            stats.Worlds[0].LevelsWon == stats.Worlds[0].Level.Count && 
            stats.Worlds[1].LevelsWon == stats.Worlds[1].Level.Count && 
            stats.Worlds[2].LevelsWon == stats.Worlds[2].Level.Count)
        {
            ShowMenu(Menus[1]);
            ShowDialog(0);
            Dialogs[0].GetComponent<InfoPanel>().ShowInfo(0, "Great Game! \r\nWe Hope You Enjoyed!");

        }
        else
        {
            ShowMenu(Menus[1]);
            // Restores the world and level the player came back from.
            selectedWorld = Settings.instance.ReturnFromWorld;
            selectedLevel = Settings.instance.ReturnFromLevel;
            Debug.Log("Return from: world: " + selectedWorld + ":" + selectedLevel);
        }
    }

    IEnumerator ShowStart()
    {
        yield return new WaitForSeconds(3);
        ShowMenu(Menus[0]);
    }

    /// <summary>
    /// Closes the previous menu first, so only one menu is open at a time; a null currentMenu is
    /// skipped.
    /// </summary>
    public void ShowMenu(MainMenu menu)
    {
        if (currentMenu != null) currentMenu.IsOpen = false;
        currentMenu = menu;
        currentMenu.IsOpen = true;

    }

    public void ShowDialog(DialogMenu dialog)
    {
        //hide current active dialog
        if (currentDialog != null)
        {
            currentDialog.IsOpen = false;        
        }
        //assigned new one
        currentDialog = dialog;

        //show this one     
        currentDialog.IsOpen = true;
    }

    /// <summary>
    /// Safe to call with no dialog open; it then does nothing.
    /// </summary>
    public void HideDialog()
    {
        if (currentDialog != null)
        {
            currentDialog.IsOpen = false;
            currentDialog = null;
        }

    }

    /// <summary>
    /// Stars read against three per level, so 14 stars over 10 levels shows "14/30". AllOpen runs
    /// last and overwrites the texts of locked worlds, so it must stay after the loop.
    /// </summary>
    private void UpdateWorldsStats()
    {
        for(int i=0;i<3;i++)
        {          
            worldStars[i].text = stats.Worlds[i].TotalStars.ToString() + "/" + (stats.Worlds[i].Level.Count * 3).ToString();
            worldTime[i].text = stats.Worlds[i].TotalPoints.ToString();
            worldOpened[i].text = stats.Worlds[i].OpenedCount.ToString() + "/" + stats.Worlds[i].Level.Count.ToString();          
        }
        AllOpen(AllOpened);
    }


    public void OpenWWW()
    {
        Application.OpenURL("http://www.studio.example");
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void SelectWorld(int world)
    {
        Settings.instance.SelectedWorld = world;
        selectedWorld = world;
        // World 0 loads build scene 1, world 1 scene 2, and so on.
        StartCoroutine(LoadLevelAsync(selectedWorld + 1));
    }

    /// <summary>
    /// Waits one second before loading. The slider shows progress plus 0.15, so 0.5 reads as 0.65,
    /// and a Slider clamps values above its maximum.
    /// </summary>
    IEnumerator LoadLevelAsync(int lvl)
    {
        yield return new WaitForSeconds(1);       
        AsyncOperation async = SceneManager.LoadSceneAsync(lvl);              
        async.allowSceneActivation = true;

        while (!async.isDone)
        {
            loadProgress.value = async.progress + 0.15f;           
            yield return null;
        }
    }

    /// <summary>
    /// nr must be a valid index into Dialogs; any open dialog is closed first.
    /// </summary>
    public void ShowDialog(int nr)
    {
        //hide current active dialog
        if (currentDialog != null)
        {
            currentDialog.IsOpen = false;           
        }
        //assigned new one
        currentDialog = Dialogs[nr];
        currentDialog.IsOpen = true;
    }

    public void ShowWin()
    {
        ShowDialog(Dialogs[2]);
        // Opens dialog 2 and starts its Lottery with arguments 1 and 4.
        Dialogs[2].GetComponent<Lottery>().Play(1, 4);
    }

    public void ShowLeaderboard()
    {
        // Uses the world from the last SelectWorld call or from the return path in Start, and 0
        // otherwise.
        play.ShowScore(selectedWorld);
    }
}
