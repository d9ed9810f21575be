/*
 * Runs the in-game interface: frame-rate limits, volume and gyro settings, the on-screen joystick
 * and coin-change animations. Start copies saved values from Settings.instance onto the camera,
 * tilt input, mixer and gyro toggle, so Settings must already exist when this starts. After that
 * it reacts to GameManager state changes and Bank cash events subscribed in OnEnable. UI buttons
 * call the public methods, several of which write back into Settings.
 */
using UnityEngine;
using UnityEngine.Audio;

using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI ;

public class UIManager : MonoBehaviour {

    /// <summary>
    /// Set in every Awake, so the last instance to wake is the one kept.
    /// </summary>
    public static UIManager instance;

    bool limitFPS, swapPanels;

    public GameObject PointsBar;

    public GameObject CameraJogControl;
    public GameObject TiltControl;
    public GameObject CameraPanel;
    public GameObject SettingsPanel;
    public GameObject MusicPlayer;
    public GameObject GyroTogglePanel;
    public Toggle GyroToggle;

    public Text TimerText;
    public Text CounterText;
    public Text MovesText;  
    public Text HintsText;
	public Text CoinsText;

    public AudioMixer Mixer;

    public Color32 UIBackground;
    GameObject currentPanel;

    public TiltInput tiltOffset;
    public CanvasGroup JoyCanvas;
    public CanvasGroup GamePlayCanvas;

    public Animator CoinLeftAnim;
    public Animator CoinRightAnim;
    public Text CoinLeftText;
    public Text CoinLeftNewText;
    public Text CoinRightText;
    public Text CoinRightNewText;

    bool GyroPanelShow, isLongPress;

    [Header("CameraPin")]
    public Button PinButton;
    public Sprite[] PinSprites;




    public int TargetFPS = -1;


    /// <summary>
    /// Starts uncapped, turns off antialiasing and keeps the screen awake for the whole session.
    /// </summary>
    void Awake() {
        SetFPS(false);
		QualitySettings.antiAliasing = 0;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;       
        instance = this;


    }

    void SetFPS(bool limit) {
        // With vSync off the target frame rate applies: 30 when limited, 0 otherwise.
        Application.targetFrameRate = limit ? 30 : 0;
        QualitySettings.vSyncCount = 0;
    }

    void Start() {

        Camera.main.GetComponent<CameraController>().useGyro = Settings.instance.GYRO;
        SetMusicVol(Settings.instance.MusicVOL);
        SetSFXVol(Settings.instance.SoundVOL);
        // An offset of zero keeps the tilt input's own default.
        if (Settings.instance.GyroOffset != 0)
        {
            tiltOffset.centreAngleOffsetY = Settings.instance.GyroOffset;
        }
        GyroToggle.isOn = Settings.instance.GYRO;
        ShowJoy(false);
    }

    /// <summary>
    /// Pairs with OnDisable, so a disabled or destroyed manager stops receiving events.
    /// </summary>
    void OnEnable() {
        GameManager.OnGameStateChange += GameManager_OnGameStateChange;
        Bank.BankCashFlow += Bank_BankCashFlow;
    }

    void Bank_BankCashFlow(object sender, int Cash, bool VFX)
    {
        Debug.Log (this+" CashFlow: "+ sender.ToString());
        
        // Senders are told apart by their string form. The first label shows Cash+1 and the second
        // shows Cash, so Cash 3 shows 4 and then 3.
        if (sender.ToString() == "GoBack") { CoinLeftText.text = (Cash+1).ToString();  
                                             CoinLeftNewText.text = Cash.ToString();
                                             ShowCashAnimLeft();
                                            }
        if (sender.ToString() == "Hint")   { CoinRightText.text = (Cash+1).ToString();
                                             CoinRightNewText.text = Cash.ToString();
                                             ShowCashAnimRight();
                                            }

    }

    public void ChangePinSprite() {
        if (CameraController.instance != null) {
            if (CameraController.instance.cameraFix) {
                PinButton.GetComponent<Image>().sprite = PinSprites[1];
            } else {
                PinButton.GetComponent<Image>().sprite = PinSprites[0];
            }
        }
    }

	public void ShowCashAnimLeft(){
		CoinLeftAnim.SetTrigger("Open");
	}

	public void ShowCashAnimRight(){
		CoinRightAnim.SetTrigger("Open");
	}

    void OnDisable() {
        GameManager.OnGameStateChange -= GameManager_OnGameStateChange;
        Bank.BankCashFlow -= Bank_BankCashFlow;
    }

  
    void GameManager_OnGameStateChange(GameManager.GameState gs) {

        // Playing caps the frame rate and shows the joystick only when gyro control is off.
        // LevelSelect lifts the cap. Paused and GameOver lock the gameplay buttons, and GameOver
        // also hides the joystick. Other states change nothing.
        switch (gs) {
            case GameManager.GameState.Playing:
                SetFPS(true);
                ChangePinSprite();
                ShowJoy(!Settings.instance.GYRO);
                SetGamePlayButtonsState(true);
                break;

            case GameManager.GameState.LevelSelect:
                SetFPS(false);
                ShowJoy(false);
                break;

            case GameManager.GameState.Paused:
                SetGamePlayButtonsState(false);
                break;
            case GameManager.GameState.GameOver:
                ShowJoy(false);
                SetGamePlayButtonsState(false);
                break;
        }
    }

    void SetGamePlayButtonsState(bool enabled) {
        GamePlayCanvas.GetComponent<MainMenuGamePlay>().isInteractabe = enabled;
        // Turning raycast blocking off makes the joystick ignore touches even while it is visible.
        JoyCanvas.blocksRaycasts = enabled;
    }

    public void Disable() {
        currentPanel.SetActive(false);
        currentPanel = null;
    }

    void OpenNewWindow(bool yn) {
        // True hides the whole canvas and blocks its input; false restores it.
        GetComponent<CanvasGroup>().alpha = yn ? 0 : 1;
        GetComponent<CanvasGroup>().interactable = !yn;
    }

    public void ShowGyroToogle() {
        // With gyro off and the panel closed, the panel opens. An open panel closes. Otherwise the
        // current tilt centre is saved into Settings.
        if (!Settings.instance.GYRO && !GyroPanelShow) {
            ShowGyroPanel(true);
        } else if (GyroPanelShow) {
            ShowGyroPanel(false);  
        } else {
            Settings.instance.GyroOffset = tiltOffset.centreAngleOffsetY;
        }
    }

    public void ShowGyroPanel(bool YN) {
        GyroPanelShow = YN;
        GyroTogglePanel.GetComponent<Animator>().SetBool("isOpen", YN);
    }

    public void ShowGyroLong() {
        // Opens the panel without setting GyroPanelShow.
        GyroTogglePanel.GetComponent<Animator>().SetBool("isOpen", true);
    }

    /// <summary>
    /// Applies the choice to Settings and the camera, closes the panel, shows the joystick only
    /// when gyro is off and restores the saved tilt centre.
    /// </summary>
    public void SetGyroONtoggle(bool yn) {
        GyroPanelShow = !GyroPanelShow; 
        Settings.instance.GYRO = yn;
        Camera.main.GetComponent<CameraController>().useGyro = yn;
        ShowGyroPanel(false);
        ShowJoy(!yn);
        tiltOffset.centreAngleOffsetY = Settings.instance.GyroOffset;
        Debug.Log("Gyro: " + yn);
    }

    public void ShowJoy(bool yn) {
        // Alpha and interactable change together; raycast blocking is left to
        // SetGamePlayButtonsState.
        JoyCanvas.interactable = yn;
        JoyCanvas.alpha = yn ? 1 : 0;
    }

    public void SetMusicVol(float volume) {
        // The name must match a parameter exposed on the mixer. The value also goes to Settings,
        // so Start can reapply it next time; SetSFXVol works the same way.
        Mixer.SetFloat("MusicVol", volume);
        Settings.instance.MusicVOL = volume;
    }

    public void SetSFXVol(float volume) {
        Mixer.SetFloat("SFXVol", volume);
        Settings.instance.SoundVOL = volume;
    }

    public void LoadMain() {
        SceneManager.LoadScene(0);
    }

	public void LoadNext() {
		// Loads the scene that follows the active one in build order.
		int t = SceneManager.GetActiveScene ().buildIndex + 1;
		SceneManager.LoadScene (t);
		Debug.Log("Loaded scene index: "+t);
	}

	public void Quit() {
		Application.Quit ();
	}

}
