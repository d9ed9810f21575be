/*
 * Plays the end-of-level result: counts the shown score up from zero frame by frame, lights up to
 * three stars as the count passes their thresholds, then shows the final score and time, animates
 * one star per earned coin and deposits the coins. ShowPoints is the entry point; it starts
 * AddPoints, which drives UpdateStars and ShowStars each frame and finally starts UpdateCoins. The
 * DialogMenu on the same object stays non-interactable until the count finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ShowOverPoints : MonoBehaviour {

    public Text PointsText;
    public Image[] Stars;

    public AudioClip StarShowSound;
    public AudioClip CoinAddSound;

    private AudioSource audio;

    public GameObject particlesPrefab;
    public DialogMenu winCoins;

    public Button[] buttons;

    /// <summary>
    /// Per-star flags, so each star's sound and particles fire only once while the count climbs.
    /// </summary>
    bool[] starShowed = new bool[3];
    float[] StarThred = new float[3];

    int DepositCount;
    int Cash;

    float myPoints;
    public int ToPoints;
    public float Coef;
    public float Speedo = 0.05f;
    int StarsCount;
    int maxPoints;
    string myTime = string.Empty;

    public void ShowPoints(int points, int levelMax, string time, int stars, int cash, float [] Thredshold)
    {
        Stars[0].GetComponent<Animator>().SetBool("Cash", false);
        Stars[1].GetComponent<Animator>().SetBool("Cash", false);
        Stars[2].GetComponent<Animator>().SetBool("Cash", false);
        audio = GetComponent<AudioSource>();
        starShowed = new bool[3] { false, false, false };
        myPoints = 0;
        ToPoints = points;
        // The step per frame is 1% of the total, so the count takes about 100 frames: 500 points
        // adds 5 a frame.
        Coef = points * 0.01f;
        maxPoints = levelMax;
        myTime = time;
        StarsCount = stars;
        // The passed array is used directly, so writing index 0 below also changes the caller's
        // array. Index 0 becomes 30% of the score (150 for 500), so the first star lights for any
        // positive score.
        StarThred = Thredshold;
        StarThred[0] = points * 0.3f;
        Cash = cash;
        ShowStars(-1);
        GetComponent<DialogMenu>().isInteractabe = false;
        StartCoroutine(AddPoints());
        Stars[0].GetComponent<Animator>().SetTrigger("Start");
        Stars[1].GetComponent<Animator>().SetTrigger("Start");
        Stars[2].GetComponent<Animator>().SetTrigger("Start");
    }

    IEnumerator AddPoints()
    {
        // Zero points skips the loop entirely. The last step can overshoot the total, so the final
        // line prints ToPoints rather than myPoints.
        while (myPoints < ToPoints)
        {
            PointsText.text = string.Format("{0}\r\n{1}", (int)myPoints, myTime);
            myPoints += Coef;
            UpdateStars(myPoints);
            yield return new WaitForEndOfFrame();
        }

        PointsText.text = string.Format("{0}\r\n{1}\r\n{2}", ToPoints, myTime, ToPoints == maxPoints ? "Perfect!" : string.Empty);

        // Coin i animates Stars[i], and each coroutine waits half a second before its animation
        // and sound.
        for (int i = 0; i < Cash; i++)
        {
            StartCoroutine(UpdateCoins(i));
        }
        Bank.instance.Put(Cash, false);
        GetComponent<DialogMenu>().isInteractabe = true;
    }

    IEnumerator UpdateCoins(int star)
    {
                yield return new WaitForSeconds(0.5f);
                Stars[star].GetComponent<Animator>().SetBool("Cash", true);
                audio.PlayOneShot(CoinAddSound);
    }

    void UpdateStars(float points)
    {
        // Each threshold is checked on its own, and the pitch rises per star (1.25, 1.5, 1.8) so
        // later stars sound higher.
        if (points > StarThred[0] && !starShowed[0])
        {
            starShowed[0] = true;
            ShowStars(0);
            audio.pitch = 1.25f;
            audio.PlayOneShot(StarShowSound);
            
        }
        if (points > StarThred[1] && !starShowed[1])
        {
            starShowed[1] = true;
            ShowStars(1);
            audio.pitch = 1.5f;
            audio.PlayOneShot(StarShowSound);
        }
        if (points > StarThred[2] && !starShowed[2])
        {
            starShowed[2] = true;
            ShowStars(2);
            audio.pitch = 1.8f;
            audio.PlayOneShot(StarShowSound);
        }
    }

    void ShowStars(int stars)    // Highlight the stars reached so far
    {
        int shade1,shade2,shade3;
        // Stars up to the given index get 255 and the rest get 50. Alpha uses the same value, so
        // unlit stars are also faded: -1 dims all three, and 1 lights the first two.
        if (stars < 0) shade1 = 50; else shade1 = 255;
        if (stars < 1) shade2 = 50; else shade2 = 255;
        if (stars != 2) shade3 = 50; else shade3 = 255;
        Stars[0].GetComponent<Image>().color = new Color32((byte)shade1, (byte)shade1, (byte)shade1, (byte)shade1);
        Stars[1].GetComponent<Image>().color = new Color32((byte)shade2, (byte)shade2, (byte)shade2, (byte)shade2);
        Stars[2].GetComponent<Image>().color = new Color32((byte)shade3, (byte)shade3, (byte)shade3, (byte)shade3);     
        // Particles spawn only at the star just reached.
        if (stars >-1) Instantiate(particlesPrefab, Stars[stars].transform.position, Quaternion.identity);
        
    }

}
