/*
 * Draws one level button in one of three states and routes clicks to static events. Set fills the
 * labels and the sprites from a ButtonInfo, then the state picks the sprites, whether the button
 * is clickable and which event a click raises. Open later switches a button that Set has already
 * filled to the open state, using the info Set stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public delegate void LevelButtonClickHandler(object sender, ButtonInfo bi);
    public static event LevelButtonClickHandler OnLevelButtonClick;
    public static event LevelButtonClickHandler OnUnlockedLevelClick;


	/// <summary>
	/// Created on the first Set and reused, so later calls decode into the same texture.
	/// </summary>
	private Texture2D tm;

	public string TextureData { get; private set; }
	public string Info { get; private set; }
	public int LevelNo { get; private set; }
	public int LevelNumber;

	public RawImage rImage;
	public Text LevelNumberText;
    public Text LevelCostText;
    public Text bricksCount;
    public Image backImage;
    public Image brickImage;
    public ParticleSystem Partikle;
    public Sprite[] LockedSprite;
    public Sprite[] UnlockedSprite;
    public Sprite[] OpenSprite;
    public Text starsInfo;
    public Text pointsInfo;
    public Text timeInfo;
    public int Cost;
    public GameObject BuyButton;

    public State ButtonState;
    /// <summary>
    /// Copy of the info from the last Set, which Open updates and reads because it takes no
    /// parameters.
    /// </summary>
    protected ButtonInfo pbi;

    public struct ButtonInfo
    {
        public int Points;
        public string Time;
        public int Cost;
        public State State;
        public int Bricks;
        public int Stars;
        public int Number;
        public int World;
    }

    public enum State
    {
        Locked, Unlocked, Open
    }

    public void Set(int no, string textureData, ButtonInfo bi)
	{
		Button m_button = GetComponent<Button>();

		if (tm == null)
			tm = new Texture2D(128, 128);

		LevelNumber = no;
		TextureData = textureData;
        ButtonState = bi.State;
        LevelNo = no;
        Cost = bi.Cost;
        pbi = bi;

        // Filled only for open levels, so a reused button shows no stale stats.
        timeInfo.text = starsInfo.text = pointsInfo.text = string.Empty;
        BuyButton.SetActive(false);

        // The locked look is the default and the state blocks below replace it; World indexes each
        // sprite array, so each array needs an entry for every world used.
        backImage.sprite = LockedSprite[bi.World];

        m_button.interactable = false;
        bricksCount.text = bi.Bricks.ToString();

        if (ButtonState == State.Unlocked)
        {
            backImage.sprite = UnlockedSprite[bi.World];
            BuyButton.SetActive(true);

            m_button.interactable = true;
            // Removing first stops a reused button from raising the event once for each earlier
            // Set.
            m_button.onClick.RemoveAllListeners();
            m_button.onClick.AddListener(() =>
            { 
                // Uses the bi passed to this Set call, so later changes to pbi are not seen here.
                OnUnlockedLevelClick(m_button, bi);
            });
        }

        if (ButtonState == State.Open)
        {
            backImage.sprite = OpenSprite[bi.World];

            m_button.interactable = true;
            m_button.onClick.RemoveAllListeners();
            m_button.onClick.AddListener(() =>
            {
                OnLevelButtonClick(m_button, bi);
            });

            timeInfo.text = bi.Time;
            pointsInfo.text = bi.Points.ToString();
            starsInfo.text = bi.Stars.ToString();
        }
       
        LevelNumberText.text = "Level " + LevelNumber.ToString();
        LevelCostText.text = Cost.ToString();

        // With a null string the texture already on rImage is left as it was.
        if (textureData != null)
        {
            tm.LoadImage(System.Convert.FromBase64String(textureData));
            rImage.texture = tm;
        }
    }

    /// <summary>
    /// Emits 20 particles and moves to the open look without a new Set call.
    /// </summary>
    public void Open()
    {
        Partikle.Emit(20);
        ButtonState = State.Open;
        // Open's listener below reads the pbi field when clicked, so it sends the updated Open
        // state.
        pbi.State = State.Open;

        Button m_button = GetComponent<Button>();

        BuyButton.SetActive(false);

        backImage.sprite = OpenSprite[pbi.World];

        m_button.interactable = true;
        m_button.onClick.RemoveAllListeners();
        m_button.onClick.AddListener(() =>
        {
            OnLevelButtonClick(m_button, pbi);
        });

        timeInfo.text = pbi.Time;
        pointsInfo.text = pbi.Points.ToString();
        starsInfo.text = pbi.Stars.ToString();
    }

}
