/*
 * Serves level definitions grouped into worlds, where each world is an array of LevelInfo assets,
 * and turns them into Info value copies for callers. Counts add up the worlds' array lengths.
 * GetLevelNet instead fetches one level as JSON in a coroutine. On success it passes the parsed
 * Info to OnLevelDataLoaded subscribers; on failure it shows an error dialog through GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


[System.Serializable]
public class World
{
    public LevelInfo[] Levels;

    public int Count
    {
        get
        {
            return Levels.Length;
        }
    }
}
public class Levels : MonoBehaviour
{
    public struct Info
    {
        public int LevelIndex;
        public string LevelName;
        public int Bricks;
        public int Layers;
        public int Cost;
        public int Points;
        public int seed1;
        public int seed2;
        public int seed3;
        public int seed4;
        public int seed5;
        public string LevelData;
        public string LevelImage;
    }

    public LevelInfo TempLevelAsset;
    private Info netLevel = new Info();
    private string url = string.Empty;

    public delegate void LevelDataRecived(Info li);
    /// <summary>
    /// The event is invoked without a null check, so a handler must be attached before a
    /// GetLevelNet request completes.
    /// </summary>
    public static event LevelDataRecived OnLevelDataLoaded;

    [SerializeField]
    public World[] LevelAssets = new World[3];

    public int Count
    {
        get { return CountAll(); }
    }

    int CountAll()
    {
        int c = 0;

        foreach (World w in LevelAssets)
        {
            c += w.Count;
        }

        return c;
    }

    IEnumerator LoadFromNet()
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null)
        {
            // JSON field names must match Info's fields for JsonUtility to fill them; fields
            // missing from the response keep their default values.
            netLevel = JsonUtility.FromJson<Info>(www.text);
            OnLevelDataLoaded(netLevel);
        }
        else
        {
            Debug.Log("ERROR: " + www.error);
            GameManager gm = FindObjectOfType<GameManager>();
            // Dialog slot 6 is expected to carry an InfoPanel, which receives the error text.
            gm.Dialogs[6].GetComponent<InfoPanel>().ShowInfo(0, www.error);
            gm.ShowDialog(gm.Dialogs[6]);
        }
        www.Dispose();
    }

    public void GetLevelNet(int index)
    {
        // The index follows a literal leading zero, so 7 gives a name ending 07 and 12 gives 012.
        url = string.Format("http://levels.example/ML/0{0}.json", index);
        StartCoroutine(LoadFromNet());
    }


    public int GetLevelsCount(int world)
    {
        return LevelAssets[world].Count;
    }

    public int GetLevelsCount()
    {
        return CountAll();
    }

    public Info GetLevelAsset(int world, int index)
    {
        // Indexes past the end fall back to the final level: with 10 levels, index 12 returns
        // Levels[9].
        if (index < LevelAssets[world].Count)
        {
            return AssetLevelToLevel(LevelAssets[world].Levels[index]);
        }
        else //return last
        {
            return AssetLevelToLevel(LevelAssets[world].Levels[GetLevelsCount(world) - 1]);
        }
    }

    public Info GetTempLevel()
    {
        return AssetLevelToLevel(TempLevelAsset);
    }

    Info AssetLevelToLevel(LevelInfo li)
    {
        // Spaces are stripped from LevelData, so "1 0 1" becomes "101"; every other field is
        // copied unchanged.
        return new Info()
        {
            LevelData = li.LevelData.Replace(" ", string.Empty),
            LevelImage = li.LevelImage,
            Bricks = li.Bricks,
            Layers = li.Layers,
            LevelIndex = li.LevelIndex,
            LevelName = li.LevelName,
            Cost = li.Cost,
            Points = li.Points,
            seed1 = li.seed1,
            seed2 = li.seed2,
            seed3 = li.seed3,
            seed4 = li.seed4,
            seed5 = li.seed5
        };
    }
}
