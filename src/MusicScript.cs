/*
 * Plays menu music, per-world music and ambient loops, switching mixer snapshots as the game state
 * changes. One instance survives scene loads, and later copies destroy themselves. State changes
 * arrive through GameManager.OnGameStateChange while the component is enabled.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicScript : MonoBehaviour
{
    public AudioMixerSnapshot mainSnapshotPause;
    public AudioMixerSnapshot mainSnapshotNormal;
    public AudioMixerSnapshot mainAmbientSnapshot;

    public AudioClip[] musicClip;
    public AudioClip[] backgroundClip;
    public AudioSource musicSource;
    public AudioSource backgroundSource;
    public AudioSource waterSource;

    public static MusicScript instance;

    int ambient;    

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            Debug.Log("Music already ON");
        }
    }

    void OnEnable()
    {
        GameManager.OnGameStateChange += GameManager_OnGameStateChange;
    }

    private void GameManager_OnGameStateChange(GameManager.GameState gs)
    {
        switch (gs)
        {
            case GameManager.GameState.LevelSelect:
                {
                    // Snapshot transitions take 3 seconds here and 5 when play starts.
                    mainSnapshotNormal.TransitionTo(3f);
                    waterSource.Stop();
                    backgroundSource.Stop();
                    // The world track replaces the menu track only when clip 0 is loaded, so
                    // returning to level select within a world leaves the current music playing.
                    if (musicSource.clip == musicClip[0]) Music();
                }
                break;
            case GameManager.GameState.Playing:
                {
                    mainAmbientSnapshot.TransitionTo(5f);
                    waterSource.Play();
                    Background();
                }
                break;
            case GameManager.GameState.Paused:
                {
                    mainSnapshotPause.TransitionTo(3f);
                }
                break;
            case GameManager.GameState.ExitToMenu:
                {
                    waterSource.Stop();
                    backgroundSource.Stop();
                    // Start is reused to switch back to the menu track.
                    Start();
                }
                break;
        }
    }

    void Music()
    {
        // Clip 0 is the menu track, so world 0 uses musicClip[1]; backgroundClip has no such
        // offset.
        musicSource.clip = musicClip[Settings.instance.SelectedWorld+1];
        musicSource.Play();
    }

    void Background()
    {
        backgroundSource.clip = backgroundClip[Settings.instance.SelectedWorld];
        backgroundSource.Play();
    }

    void Start()
    {
        musicSource.clip = musicClip[0];
        musicSource.Play();
    }

    void OnDisable()
    {
        GameManager.OnGameStateChange -= GameManager_OnGameStateChange;
    }

    float GetRandomTime()
    {
        // Returns a float between 20 and 40.
        return Random.Range(20f, 40f);
    }

    int GetRandomTune(int lenght)
    {
        // The int overload of Range excludes the upper bound, so lenght 4 returns 0 to 3.
        return Random.Range(0, lenght);
    }

}
