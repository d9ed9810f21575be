/*
 * Keeps per-level play progress for every world and stores it in PlayerPrefs. Stat holds one
 * level's open and unlocked flags, points, stars and time, and WorldStat lists a world's Stats and
 * adds them up. LevelsStats lists the worlds, totals across them, and saves the whole list with
 * BinaryFormatter as a Base64 string under the key LevelsStats. Load restores that string through
 * LevelsStatsBinder, or builds fresh data with Init when nothing is stored.
 */
using System.Collections.Generic;

using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

[System.Serializable]
public class Stat
{
    /// <summary>
    /// Builds a level that is already open, with recorded points and time; stars start at zero.
    /// </summary>
    public Stat(int index, int points, float time)
    {
        Index = index;
        isOpen = true;
        Points = points;
        Time = time;
        Stars = 0;
    }

    /// <summary>
    /// Builds a closed level with no score; Init uses this for every level.
    /// </summary>
    public Stat(int index)
    {
        Index = index;
        isOpen = false;
        Points = 0;
        Time = 0;
        Stars = 0;
    }

    public int Index { get; private set; }
    public bool isOpen { get; private set; }
    /// <summary>
    /// Set only by Unlock and never cleared here. The level-select screen treats an unlocked but
    /// unopened level as one to buy.
    /// </summary>
    public bool isUnlocked { get; private set; }
    public int Points { get; private set; }
    public int Stars { get; private set; }
    public float Time { get; private set; }
    public string TimeString
    {
        get
        {
            return GameTimer(Time);
        }
    }

    public void Open()
    {
        Debug.Log(this + "Opened Lvl: " + Index.ToString());
        isOpen = true;
    }

    public void Unlock()
    {
        Debug.Log(this + "Unlocked Lvl: " + Index.ToString());
        isUnlocked = true;
    }

    /// <summary>
    /// Recording a result also opens the level.
    /// </summary>
    public void Update(int points, float time, int stars)
    {
        isOpen = true;
        Points = points;
        Time = time;
        Stars = stars;
    }

    string GameTimer(float timer)
    {
        // Whole minutes and leftover seconds are truncated: 125.7 seconds gives 2 and 5.
        int mins = (int)(timer / 60f);
        int secs = (int)(timer % 60f);
        return string.Format("{00:00}:{1:00}", mins, secs);
    }
    
}


[System.Serializable]
public class WorldStat
{
    public List<Stat> Level = new List<Stat>();

    public WorldStat()
    {        
        LastPlayed = -1; //fresh start
        isOpen = false;
    }

    public int LastPlayed { get; set; }
    public string GameTimeText
    {
        get
        {
            return GameTimeString();
        }
    }
    public float GameTime
    {
        get
        {
            return GameTimeFloat();
        }
    }
    public int OpenedCount
    {
        get
        {
            return CountOpened();
        }
    }
    public int TotalPoints
    {
        get
        {
            return CountPoints();
        }
    }
    public int TotalStars
    {
        get
        {
            return CountStars();
        }
    }
    public int LevelsWon
    {
        get
        {
            return CountWon();
        }
    }
    public bool isOpen { get; private set; }


    public void OpenWorld()
    {
        isOpen = true;
        // Level must hold at least one Stat; only the first level is opened.
        Level[0].Open();
    }

    int CountWon()
    {
        int c = 0;
        foreach (Stat st in Level)
        {
            if (st.isOpen && st.Points > 0 && st.Stars >= 1)
            {
                c++;
            }
        }
        return c;
    }

    int CountPoints()
    {
        int c = 0;
        foreach (Stat st in Level)
        {
            c += st.Points;
        }
        return c;
    }

    int CountOpened()
    {
        int c = 0;
        foreach (Stat st in Level)
        {
            if (st.isOpen)
            {
                c++;
            }
        }
        return c;
    }

    int CountStars()
    {
        int c = 0;
        foreach (Stat st in Level)
        {
            c += st.Stars;
        }
        return c;
    }

    string GameTimeString()
    {
        float i = 0;
        foreach (Stat st in Level)
        {
            i += st.Time;
        }

        return GameTimer(i);
    }

    float GameTimeFloat()
    {
        float i = 0;
        foreach (Stat st in Level)
        {
            i += st.Time;
        }

        return i;
    }

    string GameTimer(float timer)
    {
        int mins = (int)(timer / 60f);
        int secs = (int)(timer % 60f);
        return string.Format("{00:00}:{1:00}", mins, secs);
    }
}


sealed class LevelsStatsBinder : SerializationBinder
{
    /// <summary>
    /// Load accepts only these types, matched by full type name; the assembly name is ignored.
    /// </summary>
    static readonly System.Type[] allowed =
    {
        typeof(List<WorldStat>), typeof(WorldStat), typeof(WorldStat[]),
        typeof(List<Stat>), typeof(Stat), typeof(Stat[])
    };

    public override System.Type BindToType(string assemblyName, string typeName)
    {
        foreach (System.Type t in allowed)
        {
            if (t.FullName == typeName)
            {
                return t;
            }
        }
        // Any other type in the stored data aborts Load with this exception.
        throw new SerializationException("Unexpected type in LevelsStats: " + typeName);
    }
}


[System.Serializable]
public class LevelsStats : MonoBehaviour 
{
    /// <summary>
    /// Indexed by world, then by level index through WorldStat.Level.
    /// </summary>
    public List<WorldStat> Worlds = new List<WorldStat>();

    public string TotalGameTimeString
    {
        get
        {
            return GameTimeCountString();
        }
    }
    public float TotalGameTime
    {
        get
        {
            return GameTimeCount();
        }
    }


    public int Count
    {
        get
        {
            return LevelsCount();
        }
    }

    int LevelsCount()
    {
        int i = 0;
        foreach (WorldStat ws in Worlds)
        {
            i += ws.Level.Count;
        }
        return i;
    }

    public void Init(int worlds, int levels)
    {
        // Existing progress is discarded, and every world gets the same number of closed levels.
        Worlds.Clear();
        // worlds must be at least 1, because the first world is opened after the loop.
        for (int i = 0; i < worlds; i++)
        {
            Worlds.Add(new WorldStat());
            for (int j = 0; j < levels; j++)
            {
                Worlds[i].Level.Add(new Stat(j));
            }
        }
        //Open first level
        
        Worlds[0].OpenWorld();
        // Fresh data is written at once, so a later Load finds it instead of rebuilding.
        Save();
        Debug.Log(this + " INIT DONE!");
    }

    public void Save()
    {
        MemoryStream ms = new MemoryStream();
        BinaryFormatter bf = new BinaryFormatter();

        bf.Serialize(ms, Worlds);
       
        // Base64 turns the binary bytes into text that PlayerPrefs.SetString can hold.
        string save = System.Convert.ToBase64String(ms.ToArray());
        PlayerPrefs.SetString("LevelsStats", save);
        Debug.Log(string.Format("LevelStats Saved,lenght: {0}, count: {1}",ms.Length,save.Length));
    }

    public bool Load()
    {
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new LevelsStatsBinder();
        // GetString returns an empty string when the key has never been saved, and that case goes
        // to Init.
        string text = PlayerPrefs.GetString("LevelsStats");
        if (text != string.Empty)
        {
            MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(text));
            Worlds = (List<WorldStat>)bf.Deserialize(ms);
        }
        else
        {
            // A first run builds three worlds of GameManager.LevelsCount levels each.
            Init(3, GameManager.LevelsCount);
        }
        // Both branches return true; a malformed Base64 string or a disallowed type throws
        // instead.
        return true;
    }

    string GameTimeCountString()
    {
        float i = 0;
        foreach (WorldStat st in Worlds)
        {
            i += st.GameTime;
        }

        return GameTimer(i);
    }

    float GameTimeCount()
    {
        float i = 0;
        foreach (WorldStat st in Worlds)
        {
            i += st.GameTime;
        }

        return i;
    }

    string GameTimer(float timer)
    {
        int mins = (int)(timer / 60f);
        int secs = (int)(timer % 60f);
        return string.Format("{00:00}:{1:00}", mins, secs);
    }
    
}
