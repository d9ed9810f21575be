/*
 * Plays interface and brick sound effects through the AudioSource on the same object, fetched in
 * Awake, so no method works before Awake has run. Each clip plays with PlayOneShot, so overlapping
 * sounds do not cut each other off.
 */
using UnityEngine;

/// <summary>
/// UI and HUD sound effects, as UI.SFX
/// </summary>
public class Sounds : MonoBehaviour {
	
	private AudioSource SFX;
	
	[SerializeField]
	private AudioClip SoundSelect, SoundDeselect, SoundScore, ComboGone, CoinAdd, CoinTake, UIclick, UIshow, UIhide;

	public enum Sound
	{
		BrickSelect,
		BrickDeselect,
		Score,
		ComboGone,
		CoinAdd,
		CoinTake,
        UIclick,
        UIshow,
        UIhide

    }

    void Awake()
	{
		SFX = GetComponent<AudioSource>();
	}

    public void PlayUIclick()
    {
        SFX.PlayOneShot(UIclick);
    }

    public void PlayUIshow()
    {
        SFX.PlayOneShot(UIshow);
    }

    public void PlayUIhide()
    {
        SFX.PlayOneShot(UIhide);
    }

    /// <summary>
    /// Score.ComboNull reaches this by finding an object named SFX. A value with no case plays
    /// nothing.
    /// </summary>
    public void PlaySFX ( Sound snd){

		switch (snd) {				// select sound clip
			case Sound.Score: SFX.PlayOneShot(SoundScore);break;
			case Sound.BrickSelect:	SFX.PlayOneShot(SoundSelect);break;
			case Sound.BrickDeselect: SFX.PlayOneShot(SoundDeselect);break;
			case Sound.ComboGone: SFX.PlayOneShot(ComboGone);break;
			case Sound.CoinAdd: SFX.PlayOneShot(CoinAdd);break;
			case Sound.CoinTake: SFX.PlayOneShot(CoinTake);break;
			case Sound.UIclick: SFX.PlayOneShot(UIclick);break;
			case Sound.UIhide: SFX.PlayOneShot(UIhide);break;
			case Sound.UIshow: SFX.PlayOneShot(UIshow);break;
		}
	}
}
