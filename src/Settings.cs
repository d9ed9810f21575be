using UnityEngine;

/// <summary>
///  Game Settings
/// </summary>
public class Settings : MonoBehaviour {

    public static Settings instance;

    public bool GPSOK, GYRO; // Gyro control system is on?
    public float GyroOffset; // Model rotation

    public float MusicVOL;
    public float SoundVOL;

    public bool AllOpened;

    public int Session;
    public int SelectedLevel = -1;      // Selected level nr
	public int SelectedWorld = -1;		// Selected world nr
	public int ReturnFromWorld = -1;
	public int ReturnFromLevel = -1;
	public int WorldUnlocked = -1;

	public bool coldStart = true;		// first time opening game


	/// <summary>
	/// Keeps one Settings object across scene loads; any later copy destroys itself so values set
	/// earlier are kept.
	/// </summary>
	void Awake () {				// Init game settings
		if (instance == null) {
			
			DontDestroyOnLoad (gameObject);
			instance = this;
			Debug.Log ("Settings init");
		} else if (instance != this) {
			Destroy (gameObject);
			Debug.Log ("Settings already ON");
		}
	}

}
