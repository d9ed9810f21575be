using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Threading;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

/// <summary>
/// GameManager its a main manager for GamePlay
/// all things from UI to PlayGames/Board are managed and send them their orders
/// GameManager controll board updates and any state messages
/// </summary>
public class GameManager : MonoBehaviour
{

    public enum GameState
    {
        Paused,
        Playing,
        LevelSelect,
        GameOver,
        NewGame,
        ExitToMenu,
    };
    public enum InfoMessageType
    {
        NoMoreMoves,
        GetMoreCoins,
        World1Unlocked,
        World2Unlocked
    }
    public delegate void GameStateChange(GameState gs);
    public static event GameStateChange OnGameStateChange;
    public GameState CurrentGameState { get { return gameState; } }
    [Header("MainMenus")]
    public MainMenuGamePlay currentMenu;
    public MainMenuGamePlay[] Menus;


    [Header("DialogsManager")]
    public DialogMenu currentDialog;
    public DialogMenu[] Dialogs;

    static public GameManager instance;
    static public int LevelsCount = 20;
    static public int Level,World;

    Bank bank;
    Board board;
    Simulator simulator;
    UnityAnalytics uanal;
    Score score;
    PlayGames play;
    public Sounds sounds;
    Brick Selected0, Selected1;

    Thread thFF;
    LevelsStats stats;
    float timer;

    [SerializeField]
    [Header("GameManager")]
    GameState gameState;
    public UIManager UI;
    static public Levels.Info CurrentLevelJson;
    public Canvas GamePlayCanvas;
    bool WaitForDialogClose = false;
    public static bool isPlaying { get { return instance.gameState == GameState.Playing ? true : false; } }

    bool isFifthPredicted;
    [Header("FifthSense")]
    public bool FifthSenseEnabled;
    public Image imgWin;
    public Image imgFail;
    public Color32 WinColor;
    public Color32 FailColor;

    FifthSense.ReturnData lrd_old, lrd;

    ShowOptions options = new ShowOptions();
    private bool EagleEye = true;


    void Awake()
    {
        // Only the first instance is kept as the static one; later instances still run but are not
        // reachable through instance.
        if (instance == null)
        {
            instance = this;
            Debug.Log("GameManager init");
        }
    }

    /// <summary>
    /// subscribe events if there is any
    /// </summary>
    void OnEnable()
    {
        // Each handler added here is removed in OnDisable, so enabling the object again does not
        // register it twice.
        EasyGesture.onTap += EasyGesture_onTap;
        Board.OnBoardReady += Board_OnBoardReady;
        InfoPanel.OnInfoButtonClick += InfoPanel_OnInfoButtonClick;
        DialogPanel.OnDialogAnswer += DialogPanel_OnDialogAnswer;
        Lottery.OnDialogAnswer += Lottery_OnDialogAnswer;
        FifthSense.OnFifthReady += FifthSense_OnFifthReady1;
        Bank.BankCashFlow += Bank_BankCashFlow1;
    }

    private void InfoPanel_OnInfoButtonClick(InfoMessageType imt)
    {
        //runs when message is No More Moves
        //and info button press is start new game, means
        // that player did mistake and wants new chances for victory :)
        if (imt == InfoMessageType.NoMoreMoves)
        {
            NewGame();
        }
    }

    void OnDisable()
    {
        EasyGesture.onTap -= EasyGesture_onTap;
        Board.OnBoardReady -= Board_OnBoardReady;
        InfoPanel.OnInfoButtonClick -= InfoPanel_OnInfoButtonClick;
        DialogPanel.OnDialogAnswer -= DialogPanel_OnDialogAnswer;
        Lottery.OnDialogAnswer -= Lottery_OnDialogAnswer;
        FifthSense.OnFifthReady -= FifthSense_OnFifthReady1;
        Bank.BankCashFlow -= Bank_BankCashFlow1;
    }

    private void Lottery_OnDialogAnswer(bool answer)
    {
        this.HideDialog();
    }

    private void DialogPanel_OnDialogAnswer(bool answer)
    {
        this.HideDialog();
        if (answer)
        {
            NewGame();
        }
    }

    public void SetGameState(GameState gs)
    {
        Debug.Log("GameStateChange: " + gameState.ToString() + " -> " + gs.ToString());
        gameState = gs;
        if (OnGameStateChange != null)
            OnGameStateChange(gameState);
    }

    // Use this for initialization
    void Start()
    {

        stats = GetComponent<LevelsStats>();
        int i = 1;
        stats.Load();
        Debug.Log(this + "World 0: " + stats.Worlds[0].GameTimeText + "\r\nWorld 1: " + stats.Worlds[1].GameTimeText + "\r\n Opened: " + stats.Worlds[0].OpenedCount);
        sounds = GetComponentInChildren<Sounds>();

        board = GetComponent<Board>();
        simulator = GetComponent<Simulator>();
        score = GetComponent<Score>();
        play = GetComponent<PlayGames>();
        bank = GetComponent<Bank>();
        uanal = GetComponent<UnityAnalytics>();
        imgFail.enabled = imgWin.enabled = FifthSenseEnabled;
        Debug.Log("Levels Assets Count: " + LevelsCount);
        // Fills the coin label from the stored balance without the deposit animation or sound.
        Bank_BankCashFlow1(this, bank.Cash, false);

        Debug.Log(this);
        // A negative selected world leaves the scene without a menu and with the state it was
        // given in the inspector.
        if (Settings.instance.SelectedWorld >= 0)
        {
            World = Settings.instance.SelectedWorld;
            i = stats.Worlds[World].LastPlayed;
            Debug.Log("LastPlayed: " + i);
            SetGameState(GameState.LevelSelect);
            ShowMenu(0);
            GetComponent<LevelsManager>().PopulateButtons(Settings.instance.SelectedWorld, i);
        }
        else
            Debug.LogError("Settings.Select World < 0");
    }


    IEnumerator StartDelay()
    {
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// PlayGame its a GamePlay trigger,
    /// called from LevelSelect and TRICK menu
    /// </summary>
    /// <param name="level"></param>
    public void PlayGame(int level)
    {

      
        ShowMenu(1);
        // Without Settings the game falls back to the first level of the first world.
        if (Settings.instance == null)
        {
            Level = 0;
            World = 0;
        }
        else
        {
            Level = level;
            World = Settings.instance.SelectedWorld;

        }

        LevelsCount = GetComponent<Levels>().GetLevelsCount(World);

        NewGame();
        Debug.Log("GameLoader Level is : " + Level);
    }



    private void Bank_BankCashFlow1(object sender, int Cash, bool VFX)
    {


        if (VFX)

        {

            UI.CoinsText.GetComponent<Animator>().SetTrigger("Deposit");
            sounds.PlaySFX(Sounds.Sound.CoinAdd);
        }
        UI.CoinsText.text = Cash.ToString();
    }

    /// <summary>
    /// OnFifth ready is a callback delegate from FifthSense ready method
    /// </summary>
    /// <param name="rd"></param>
    private void FifthSense_OnFifthReady1(FifthSense.ReturnData rd)
    {
        // This runs on the FifthSense thread, not the Unity main thread, so it only stores the
        // result; ShowFF reads it from Update and does the UI work on the main thread.
        lrd = rd;
        // Only the thread that reported is ended; after a quick move thFF is already a newer one.
        Thread.CurrentThread.Abort();
    }

    /// <summary>
    /// OnBoardReady delegate its a callback from board class
    /// board class manages Json and Bricks
    /// </summary>
    private void Board_OnBoardReady()
    {
        UpdateMoves();
        score.NewGameUpdate(CurrentLevelJson.Points);
    }
    /// <summary>
    /// OnTap event its a Gesture manager method, it callback our Game Manager
    /// 
    /// we can control what kind of gesture will be handled
    /// </summary>
    /// <param name="tapCount"></param>
    private void EasyGesture_onTap(int tapCount)
    {
        // Taps count only during play and always use the first touch point.
        if (isPlaying)
            Select(Input.GetTouch(0).position);
    }



    private void TutorialShow()
    {
        if (World == 0)
        {
            // A tutorial shows on the first three levels of world 0 only while that level is the
            // newest opened and has no stars yet.
            if (Level == 0 && stats.Worlds[World].OpenedCount == 1 && stats.Worlds[World].Level[Level].Stars == 0)
                ShowDialog(7);
            if (Level == 1 && stats.Worlds[World].OpenedCount == 2 && stats.Worlds[World].Level[Level].Stars == 0)
                ShowDialog(8);
            if (Level == 2 && stats.Worlds[World].OpenedCount == 3 && stats.Worlds[World].Level[Level].Stars == 0)
                ShowDialog(9);
        }

    }

    /// <summary>
    /// New game is a public interface for Board---> NewGame(); calback
    /// </summary>
    public void NewGame()
    {

        // LastPlayed of -1 means this world has never been started, so the first-entry achievement
        // for the world is granted once, before LastPlayed is overwritten below.
        if (stats.Worlds[World].LastPlayed == -1)
        {
            if (World == 0 && Level == 0)
                play.Achivment(0);
            if (World == 1 && Level == 0)
                play.Achivment(2);
            if (World == 2 && Level == 0)
                play.Achivment(1);
        }



        stats.Worlds[World].LastPlayed = Level;
        stats.Save();
        timer = 0;

        score.ComboNull();
        board.NewGame(true, World, Level);

        // Read after board.NewGame, because the board sets CurrentLevel and lBrick while it builds
        // the level.
        CurrentLevelJson = board.CurrentLevel;
        UI.CounterText.text = board.lBrick.Count.ToString();
        isFifthPredicted = false;
        lrd_old = new FifthSense.ReturnData();
        CameraController.instance.InitGamePlay();


        /// camera fix position and fov
        CameraController.instance.SetFOV(CalculateFOV(board.TotalCount));


        // Every sixth new game shows a video ad, if one is ready. The state stays as it was until
        // HandleShowResult sets Playing, and the tutorial is skipped for that game.
        if (Settings.instance.Session >= 5 && Advertisement.IsReady("video"))
        {
            Settings.instance.Session = 0;
            ShowSkipAd();
        }
        else
        {
            Settings.instance.Session++;
            SetGameState(GameState.Playing);
            TutorialShow();
        }
      
    }

    private float CalculateFOV(int bricksCount)
    {
        // The camera opens wider for bigger boards: under 20 bricks 35, under 80 40, under 145 45,
        // otherwise 50.
        if (bricksCount < 20)
            return 35;
        if (bricksCount < 80)
            return 40;
        if (bricksCount < 145)
            return 45;
        return 50;
    }
    public void ShowSkipAd()
    {
        options.resultCallback = HandleShowResult;
        Advertisement.Show("video", options);
    }
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }

        // Play resumes whatever the ad result was, so a failed or skipped ad never leaves the game
        // stuck.
        SetGameState(GameState.Playing);

    }


    /// <summary>
    /// interfaces
    /// </summary>
    public void Restart()
    {
        board.Clean();
        NewGame();

    }

    public void NextLevel()
    {

        // Level grows up to the last index, LevelsCount - 1, before the world changes; World stops
        // at the last world.
        if (Level < LevelsCount - 1)
            Level++;
        else
        {
            //change world after world+1
            if (World < GetComponent<Levels>().LevelAssets.Length - 1)
            {
                World++;
                Level = 0;
            }

        }
        NewGame();
    }
    /// <summary>
    /// interface
    /// exit to main menu if user pressed it
    /// trigger only before new game
    /// </summary>
    public void ExitToMenu(bool gameOver)
    {
        if (Settings.instance != null)
        {
            Settings.instance.ReturnFromWorld = World;
            Settings.instance.ReturnFromLevel = Level;
        }

        // After a game over below level 19 the player goes back to level select with the next
        // level marked as last played; otherwise the menu scene is loaded.
        if (gameOver && Level < 19)
        {/// here we need step Levels after Game Over
            SetGameState(GameState.GameOver);
            Level++;
            stats.Worlds[World].LastPlayed = Level;
            board.Clean();
            ShowMenu(0);
            // Level was already raised above, so Level - 1 is the level just played.
            GetComponent<LevelsManager>().PopulateButtons(Settings.instance.SelectedWorld, Level - 1);
            stats.Save();
        }
        else
        {
            SetGameState(GameState.ExitToMenu);
            stats.Save();
            SceneManager.LoadScene(0);
        }
    }

    /// <summary>
    /// Update all messages from gesture handler and dialog logic 
    /// </summary>
    void Update()
    {

        switch (gameState)
        {

            case GameState.Playing:
                timer += Time.deltaTime;
                UI.TimerText.text = GameTimer();

                if (Input.GetMouseButtonDown(0) && Input.touchCount == 0)
                {
                    // A mouse click is ignored while a full pair is held. A touch's emulated click
                    // is left to the tap gesture handler, so a tap selects once.
                    if ((Selected0 == null || Selected1 == null))
                        Select(Input.mousePosition);

                }
                ShowFF();
                if (Application.isEditor)
                    CheatCodes();
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    ShowDialog(1);
                }

                break;
            case GameState.Paused:



                break;
            case GameState.LevelSelect:
                if (Input.GetKeyDown(KeyCode.Escape))
                    ExitToMenu(false);
                break;
            case GameState.GameOver:

                break;
            default:

                break;
        }







    }
    void CheatCodes()
    {/// CHEAT codes here
        if (Input.GetKeyDown(KeyCode.T))
            board.NewTempGame(false);
        if (Input.GetKeyDown(KeyCode.R))
        {
            sounds.PlayUIclick();
            UI.SetMusicVol(-80);
            float tt = 0;
            FindSeed fs = new FindSeed();
            for (int i = 0; i < 100; i++)
            {
                board.NewTempGame(true);
                FindSeed.ReturnData rd = fs.FindSolution(board.lBrick, i);
                if (rd.RestBricks == 0)
                {
                    Debug.LogWarning("[" + i + "]GOOD SEED: " + board.CurrentSeed);

                    sounds.PlayUIshow();
                    return;
                }
                else
                {
                    Debug.Log(String.Format("[{0}] Returned after {1}ms with seed {2} and bricksCount: {3}", rd.Calculation, rd.Time, board.CurrentSeed, rd.RestBricks));
                    tt += rd.Time;
                }
            }
            UI.SetMusicVol(0);
            sounds.PlayUIclick();
            Debug.LogWarning(String.Format("END-NO-SEED-TIME-{00:00}---------------------------------------------------------------------------", tt / 100));
        }


        if (Input.GetKeyDown(KeyCode.N))
        {
            NextLevel();

        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            if (SceneManager.GetActiveScene().name == "ScreenShooot")
            {
                ShowDialog(2);
                Dialogs[2].GetComponent<Export>().OpenJsonPanel(true);
            }
            else
                Application.CaptureScreenshot(Application.dataPath + "/screenshoot" + Time.time.ToString() + ".png", 2);

        }
        if (Input.GetKeyDown(KeyCode.P))
            Camera.main.GetComponent<CameraController>().CameraFixPosition();
        if (Input.GetKeyDown(KeyCode.W))
        {

            if (simulator.Simulate(true) == 0)
                Invoke("GameOver", 1);
        }
    }

    public string GameTimer()
    {
        // Whole minutes of the play timer, e.g. 125.7 s gives 2; the seconds line gives 125.7 % 60
        // = 5, so the text reads "02:05".
        int minutes = (int)(timer / 60f);
        int seconds = (int)(timer % 60f);

        return string.Format("{00:00}:{1:00}", minutes, seconds);
    }


    public void Deselect()
    {
        if (Selected0 != null)
        {
            Selected0.Deselect(0, false);
            Selected0 = null;
            sounds.PlaySFX(Sounds.Sound.BrickDeselect);
        }
    }





    /// <summary>
    /// GoBack is an interface for 
    /// board class
    /// </summary>
    public void GoBack()
    {

        // Undoing a match costs one coin, charged only if the board really restored a brick; with
        // no coins the coin dialog opens instead.
        if (bank.Cash > 0)
        {
            if (board.RestoreJustKilled())
            {
                bank.Take(1, "GoBack");
                UpdateMoves();
                UI.CounterText.text = board.lBrick.Count.ToString() + " · " + board.TotalCount.ToString();
                score.ComboTakeOne();
            }
        }
        else
        {
            ShowDialog(5);
        }
    }

    /// <summary>
    /// Select method manages almost all game related to brick to brick logic
    /// Select(pos) uses Ray casting to find a trully clicked/taped brick
    /// Ray casting can handle Transparent bricks
    /// Select calls Board to check if its passed isOnTopMethod
    /// Select call Board to check if selected bricks are matched
    /// Select handles Hints showings
    /// Select handles Sound and all things about selectind and deselecting
    /// </summary>
    /// <param name="pos"></param>
    private void Select(Vector2 pos)
    {
        Debug.DrawRay(Camera.main.ScreenPointToRay(pos).origin, Camera.main.ScreenPointToRay(pos).direction);
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(pos), out hit))
        {
            if (hit.transform.tag == "brick")
            {
                Brick tmp = hit.transform.GetComponent<Brick>();
                // Only bricks on top and not yet removed can be picked; anything else under the
                // ray is ignored.
                if (board.isOnTop(tmp) && tmp.isDead == false)/// brick is not ontop but we selecing brick only the TOP!
                {
                    //toggle selection same brick 0 pressed
                    if (tmp == Selected0)
                    {
                        Selected0 = null;
                        tmp.Deselect(1, false);
                        sounds.PlaySFX(Sounds.Sound.BrickSelect);
                        return;
                    }


                    if (Selected0 == null)
                    {
                        if (simulator.Hint) simulator.ShowHint();
                        sounds.PlaySFX(Sounds.Sound.BrickSelect);
                        Selected0 = tmp;
                        tmp.Select(false);
                    }
                    // The tmp != Selected0 check keeps the brick that was just stored as Selected0
                    // on this same tap from also being taken as the second brick.
                    if (Selected1 == null && Selected0 != null && tmp != Selected0)
                    {
                        sounds.PlaySFX(Sounds.Sound.BrickSelect);
                        Selected1 = tmp;
                        tmp.Select(false);
                        if (simulator.Hint) simulator.ShowHint();
                        if (board.isMatch(Selected0, Selected1, false))
                        {
                            simulator.Hint = false;
                            sounds.PlaySFX(Sounds.Sound.Score);
                            score.Hit(true, Selected1.transform.position);
                            Selected0 = null;
                            Selected1 = null;
                            // The board is cleared when no bricks remain in lBrick. GameOver waits
                            // one second so the last match can play out first.
                            int BrickHits = board.TotalCount - board.lBrick.Count;
                            if (BrickHits == board.TotalCount)
                            {// WIN:
                                Invoke("GameOver", 1f);
                            }
                            else
                            {// update:
                                UpdateMoves();
                                UI.CounterText.text = board.lBrick.Count.ToString();
                            }
                        }
                        else
                        {
                            // A wrong pair resets the combo and clears both selections, so the
                            // next tap starts a new pair.
                            sounds.PlaySFX(Sounds.Sound.BrickDeselect);
                            score.ComboNull();
                            EagleEye = false;
                            Selected0 = null;
                            Selected1 = null;
                            Debug.Log("Miss, new count: " + board.lBrick.Count);
                        }
                    }
                }




            }
        }




    }


    void FifthSenseF(object bricks)
    {

        FifthSense.Clear();
        new FifthSense((List<Brick>)bricks, true);
    }
    /// <summary>
    /// Show Fail and Win predictions when FailSense is enabled
    /// FF calculations can slowdown game if moves are many and bricks count is high (300+)
    /// on small devices toggle it off.
    /// </summary>
    void ShowFF()
    {
        // The panel is redrawn only when the Wins count changes, so a new result with the same
        // Wins but other Fails leaves the bars as they were.
        if (lrd.Wins != lrd_old.Wins)
        {
            lrd_old = lrd;
            float wins = lrd.Wins;
            float calc = lrd.Calculations;
            float fails = lrd.Fails;
            // p is the share of wins and drives the win image, f the share of fails and drives
            // the fail image. With 30 wins and 70 fails out of 100 calculations the win bar fills
            // to 0.3 and the fail bar to 0.7.
            float p = (wins / calc * 100);
            float f = (fails / calc * 100);


            imgWin.color = WinColor;
            imgWin.fillAmount = p * 0.01f;
            imgFail.color = FailColor;
            imgFail.fillAmount = f * 0.01f;
            if (!isFifthPredicted && f == 100)
                NoMoreMoves(0);
        }

    }
    void NoMoreMovesLeft()
    {
        // The count is sent before the board is cleaned, so it is the bricks left.
        uanal.DeadEnd(World, Level, board.lBrick.Count);
        board.Clean();

        ShowDialog(6);
        Dialogs[6].GetComponent<InfoPanel>().ShowInfo(0, "Sorry, bad moves...\r\n Try again...", InfoMessageType.NoMoreMoves);
    }

    void UpdateMoves()
    {
        simulator.UpdateFreeList();


        UI.MovesText.text = simulator.Moves.ToString();
        if (simulator.Moves == 0)
        {
            sounds.PlaySFX(Sounds.Sound.ComboGone);
            // The one-second delay lets the last match sound and animation finish before the
            // dead-end dialog.
            Invoke("NoMoreMovesLeft", 1);
        }
        else
        {
            if (FifthSenseEnabled)/// if FifthSense is enabled we run it in background
            {

                // A new background thread is started after every move update while the board still
                // has moves; it clears FifthSense and rebuilds it from a copy of the brick list made
                // here on the main thread, which goes on changing lBrick. The previous one is waited
                // for first, so two never share FifthSense's counters.
                if (thFF != null)
                    thFF.Join();
                thFF = new Thread(FifthSenseF);
                thFF.Start(new List<Brick>(board.lBrick));
            }
        }
    }

    /// <summary>
    /// old methods---NO USED as FiuthSense is better
    /// </summary>

    void NoMoreMoves(int rest)
    {
        int total = board.TotalCount;
        int tmp = (total - rest) / 2;
    }



    int GetMaxPoints(int bricks)
    {
        // Each match removes two bricks, so bricks / 2 is the number of matches. Match i scores i
        // * 10 up to the ninth, then 100 each: 20 bricks give 10 matches = 450 + 100 = 550 points.
        int max = bricks / 2;
        int p = 0;
        for (int i = 1; i < max + 1; i++)
        {
            if (i < 10)
                p += i * 10;
            else
                p += 100;

        }

        return p;
    }

    /// <summary>
    /// call when game is over
    /// calculate a score and stars
    /// calculate how much bank will refill
    /// </summary>
    void GameOver()
    {

        SetGameState(GameState.GameOver);
        int StarCount = 0;
        int CollectedBank = 0;
        int p = GetMaxPoints(board.TotalCount);
        // Star thresholds are 30%, 50% and 75% of the maximum points. With p = 550 they are 165,
        // 275 and 412.5, and the score has to be strictly above each one.
        float s2 = p * 0.3f;
        float s3 = p * 0.5f;
        float s4 = p * 0.75f;
        if (score.Total > s2) StarCount = 1;
        if (score.Total > s3) StarCount = 2;
        if (score.Total > s4) StarCount = 3;

        float[] percetages = { s2, s3, s4 };
        if (stats.Worlds[World].Level[Level].Stars < StarCount)
        {

            // Coins are paid only for stars beyond the best already recorded, e.g. a level once
            // cleared with 1 star and now with 3 pays 2. Replaying without beating the record pays
            // nothing.
            CollectedBank = StarCount - stats.Worlds[World].Level[Level].Stars;
            // A step toward the world achievement counts only for a perfect score, and only on a
            // run that also beat the stored star count.
            if (score.Total == p)
            {
                //do achivments
                play.StepAchivment(World);
            }


        }




        Debug.Log(this + String.Format("Score IS: {0} [max:{4} ] S2 [{1}] S3 [{2}] stars = {3} / Cash = {5} ", score.Total, s3, s4, StarCount, p, CollectedBank));
        stats.Worlds[World].Level[Level].Update(score.Total, timer, StarCount);

        // Any level but the last in the world unlocks the next level, replacing that entry with a
        // fresh Stat if it was not open.
        if (Level < (stats.Worlds[World].Level.Count - 1))/// if tricks is not a last world
        {/// last level score also can trigger a new world unlock and new amount of merchandise
            if (!stats.Worlds[World].Level[Level + 1].isOpen)
            {/// if next level was opened at some another test!
                stats.Worlds[World].Level[Level + 1] = new Stat(Level + 1);
            }

            stats.Worlds[World].Level[Level + 1].Unlock();
            stats.Worlds[World].LastPlayed = Level + 1;
        }
        else if (Level == (stats.Worlds[World].Level.Count - 1) && stats.Worlds[World].LevelsWon == stats.Worlds[World].Level.Count)
        {
            int next = World;
            if (World < 2)
                next++;
            else
                Settings.instance.WorldUnlocked = 3;
            // In the editor WorldUnlocked is always set again, so the unlock message can be tested
            // even when the world is already open.
            if (!stats.Worlds[next].isOpen || Application.isEditor)
                Settings.instance.WorldUnlocked = next;
            stats.Worlds[next].OpenWorld();
            stats.Worlds[next].Level[0].Open();
            stats.Worlds[next].LastPlayed = 0;
        }

        stats.Save();
        // The achievement needs a level index above 3 and a whole session without a failed pair;
        // EagleEye is never set back to true in this class.
        if (Level > 3 && EagleEye)
            play.Achivment(3);

        ShowDialog(Dialogs[0]);// makes dialog
        Dialogs[0].GetComponent<ShowOverPoints>().ShowPoints(score.Total, p, GameTimer(), StarCount, CollectedBank, percetages);
        play.Score(stats.Worlds[World].TotalPoints, World);
        uanal.Score(World, Level, score.Total, StarCount);


    }
    /// <summary>
    /// if time too long and tha game afk player can back in main menu
    /// Reset game will back game to first level again, nad reset LastTime PlayerPrefs
    /// </summary>
    public void ResetGame()
    {
        Level = 0;
        PlayerPrefs.SetInt("LastLevel", 0);
        bank.Reset();
        Quit();

    }
    /// <summary>
    /// PlayAlone its a technic for playing when Simulator can not see any more moves
    /// player yet can play, and can get any kind of SUCCESS!
    /// </summary>
    public void PlayAlone()
    {

        // A simulation needs at least one pair; with two or fewer bricks left only a message is
        // shown.
        if (board.lBrick.Count > 2)
        {
            string tmp = string.Empty;
            int r = simulator.Simulate(true);
            if (r > 0)
            {
                tmp = "not good, some bricks left: " + r;
            }
            else
            {
                tmp = "Great, I made it, WIN!";
            }
            Dialogs[6].GetComponent<InfoPanel>().ShowInfo(0, tmp, InfoMessageType.NoMoreMoves);
            ShowDialog(Dialogs[6]);
        }
        else
        {
            Dialogs[6].GetComponent<InfoPanel>().ShowInfo(0, "Nothing to play with!");
            ShowDialog(Dialogs[6]);
        }

    }
    /// <summary>
    /// Interface quit the game if player 
    /// exit the game
    /// </summary>
    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Dialogs visualisation methdos
    /// allow handlers a specific dialog object and via override method
    /// number of requested dialog
    /// Game is paused when in that state is dialog in focus
    /// </summary>
    /// <param name="dialog"></param>
    public void ShowDialog(DialogMenu dialog)
    {

        if (currentDialog != null)
            currentDialog.IsOpen = false;

        currentDialog = dialog;
        currentDialog.IsOpen = true;

        // Dialogs opened on the level select screen keep that state; anywhere else they pause
        // play. HideDialog applies the same rule when resuming.
        if (gameState != GameState.LevelSelect)
            SetGameState(GameState.Paused);
    }
    public void ShowDialog(int nr)
    {

        if (currentDialog != null)
            currentDialog.IsOpen = false;

        currentDialog = Dialogs[nr];
        currentDialog.IsOpen = true;

        if (gameState != GameState.LevelSelect)
            SetGameState(GameState.Paused);
    }

    public void HideDialog()
    {
        // Nothing happens when no dialog is open, so a second close does not change the game
        // state.
        if (currentDialog != null)
        {
            currentDialog.IsOpen = false;
            currentDialog = null;
            if (gameState != GameState.LevelSelect)
                SetGameState(GameState.Playing);
        }

    }

    /// <summary>
    /// become public with ExitToMenu then its a 
    /// manu Main Menu back
    /// </summary>
    public void ReturnToLevelSelect()
    {
        ShowMenu(0);
        // The post-decrement passes the current Level and lowers it only afterwards.
        GetComponent<LevelsManager>().PopulateButtons(Settings.instance.SelectedWorld, Level--);
    }
    /// <summary>
    /// Serialize MainMenuGamePlay to show it with many tweaks options
    /// </summary>
    /// <param name="nr"></param>
    public void ShowMenu(int nr)
    {
        // Menu 0 is level select and menu 1 pauses; other menus leave the state as it is. The old
        // menu is both closed and deactivated before the new one is shown.
        if (nr == 0)
            SetGameState(GameState.LevelSelect);

        if (nr == 1)
            SetGameState(GameState.Paused);
        if (currentMenu != null)
        {
            currentMenu.IsOpen = false;
            currentMenu.gameObject.SetActive(false);
        }
        currentMenu = Menus[nr];
        currentMenu.gameObject.SetActive(true);
        currentMenu.IsOpen = true;
    }



}
