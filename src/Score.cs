using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Scoring System
/// </summary>
public class Score : MonoBehaviour
{

    public int Total;           // Calculated score
    public Text pointText;      // Score field
    public Text comboText;      // Combo field

    public GameObject pointTextPrefab;  // VFX for score value popup
    public Image comboImage;    // Combo image
    public Image timerImage;    // Timer image

    public Color baseColor;     // UI base color
    public Color flashColor;    // UI flash color

    public int BasePoint = 10;  // +10, +20, ... +100
    public int flashRepeats = 3;    // How many times to flash UI
    public float flashDelay = 1f;   // Flash delay 

    [Range(.1f, 1f)]    
    [SerializeField]
    private float ColorLerpSpeed = 0.5f;    // Flash Speed

    private int count;

    public float TimerAmount = 20;  // Timer duration for resetting combo
    private bool timerOn;
    private float countDown;    // Internal timer for resetting combo
    private float prev, delay = 1;

    private int comboStage = 1; // Internal combo stage value 

    void Start()
    {
        TimerReset(false);  // Init Timer with no Combo Reset
        UpdateUI();         // Update UI with default values
    }

    /// <summary>
    /// Addes Points on successful bricks match
    /// </summary>
    /// <param name="showPoints">Show scoring VFX?</param>
    /// <param name="poz">Scoring VFX position</param>
    public void Hit(bool showPoints, Vector3 poz)
    {
        // Points for a match are scaled by the current stage, so the first match earns BasePoint
        // and the tenth and later earn ten times BasePoint (10 to 100 with the default of 10).
        Total += BasePoint * comboStage;    // Calculate points
        if (showPoints)                    // VFX for scoring popup
        {
            ShowPoints(BasePoint * comboStage, poz);
        }
        UpdateUI();                          // And update UI
        // Every match refills the countdown and starts it, so the combo survives only while
        // matches come within TimerAmount seconds of each other.
        countDown = TimerAmount;              // Reset timer each time player takes brick sucessfully
        timerOn = true;
        // Stage is capped at 10, so the multiplier never goes above x10.
        if (comboStage < 10)                   // Increase combo counter
        {
            comboStage++;
        }       
    }

    public void NewGameUpdate (int maxPoints){	// Triggers when new game is loaded
		Total = 0;
		comboStage = 1;
		TimerReset (false);
		UpdateUI ();
	}

    /// <summary>
    /// Timer Controller
    /// </summary>
    /// <param name="withCombo">Reset combo as well?</param>
    public void TimerReset(bool withCombo)
    {
        countDown = TimerAmount;            // Start counting this value
        timerImage.fillAmount = 1;          // UI timer is 100% timer
        if (withCombo)                       // Do we want to reset combo or not?
        {
            comboStage = 1;
            UpdateUI();
        }
        // The timer stays stopped after a reset and only begins counting on the next Hit.
        timerOn = false;        // Timer is on only after grabbing the first brick
    }

    /// <summary>
    /// Update UI with values
    /// </summary>
    void UpdateUI()
    {
        comboText.text = string.Format("x{0}", comboStage); // Update combo data with proper formatting (x1, x2, ... x10)
        pointText.text = Total.ToString();                  // Update points with no formatting
        // Each refresh starts its own Flash coroutine; overlapping flashes are not cancelled, and
        // each one puts the scale back to one when it ends.
        StartCoroutine(Flash());                            // Play VFX    
    }

    void ShowPoints(int value, Vector3 poz)
    {
        GameObject popup = Instantiate(pointTextPrefab, poz, pointTextPrefab.transform.rotation) as GameObject;
        popup.GetComponent<PointText>().GO(value, flashColor);
    }

    IEnumerator Flash()         //  Coroutine, UI Flashes on score update
    {
        pointText.transform.localScale = new Vector3(1.75f, 1.75f, .750f);
        comboText.transform.localScale = new Vector3(1.75f, 1.75f, .750f);
        yield return new WaitForSeconds(flashDelay);

        pointText.transform.localScale = Vector3.one;
        comboText.transform.localScale = Vector3.one;
    }

    public void ComboNull()     // Reset Combo Stage to x1
    {
        timerOn = false;
        // Looks up the "SFX" object by name each call, so a scene without it fails here.
        GameObject.Find("SFX").GetComponent<Sounds>().PlaySFX(Sounds.Sound.ComboGone);
        TimerReset(true);
        comboStage = 1;
        UpdateUI();			
    }

    public void ComboTakeOne()       // Decrease Combo Stage by one
    {
        if (comboStage > 1)
        {
            comboStage--;
            TimerReset(false);
            UpdateUI();
        }
       

    }

    void Update()
    {        
            if (GameManager.isPlaying)          // Update UI Counter
            {
            if (timerOn)
            {            
            countDown -= Time.deltaTime;
            // Fill is the share of TimerAmount left, so the bar drains evenly from full to empty.
            timerImage.fillAmount = countDown / TimerAmount;
            // On expiry the combo drops to x1 and the timer stops until the next match.
            if (countDown < 0)
            {
                ComboNull();
            }
          }
        }
    }

}
