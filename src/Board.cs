/*
 * Builds a layered board of bricks from a level string and answers the game's rule questions about
 * it. The level string holds one digit per cell of a 32 by 18 grid, layer after layer. Four cells
 * marked 1, 2, 3 and 4 in a 2 by 2 square stand for one brick, and a seeded generator gives each
 * brick a type, with exactly four bricks of every type. A build either instantiates brick prefabs
 * and raises OnBoardReady, or, in virtual mode, keeps plain Brick components without placing them.
 * During play, isFree, isOnTop and isMatch decide which pairs may be removed, JustKilled allows
 * undoing the last pair, and OnBoardGrounded fires once every brick reports that its drop has
 * landed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.IO;
using System;
using System.Collections.Generic;
using Random = System.Random;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class Board : MonoBehaviour
{
    // board dimensions
    private const int w = 32;
    private const int h = 18;

    // mini board dims
    private const int mw = 16;
    private const int mh = 9;

    // board startpos
    private int startx;
    private int starty;

    // random generator
    private Random pseudRandom;

    // gameobject array
    private GameObject[] ParentBricks = new GameObject[37];

    // layers board
    private int[,,] iBoard = new int[5, h, w];    // up to 5 layers

    // mini board
    private int[,] mBoard = new int[mh, mw];

    // current game bricks
    [HideInInspector]
    public List<Brick> lBrick = new List<Brick>();

    /// <summary>
    /// Holds only the most recently matched pair, so undo goes back one step.
    /// </summary>
    List<Brick> JustKilled = new List<Brick>();

    // brick types array
    private int[] typeGroup = new int[36];
    /// <summary>
    /// Counts the cells marked 1, one per brick, and keeps growing across loads until Clean sets it
    /// to 0.
    /// </summary>
    private int brickCount = 0;

    private float heightOffset = 2;

    // Bricks start
    private Vector3 StartPoz = new Vector3(-1, 0, -0.2f);
    [SerializeField]
    private Vector3 BrickOffset = new Vector3(0.5f, 0.41f, -0.68f);

    // brick end
    [SerializeField]
    private Vector3[] positionOffset = new Vector3[10];

    // current level
    public Levels.Info CurrentLevel = new Levels.Info();

    /// <summary>
    /// Brick count at build time; later matches remove bricks from lBrick but leave this value
    /// unchanged.
    /// </summary>
    public int TotalCount { get; private set; }

    [SerializeField]
    private Color32 NormalColor;
    [SerializeField]
    private Color32 SelectionColor;
    [SerializeField]
    private Color32 HintColor;

    [SerializeField]
    private Transform ParticleDestory;

    [SerializeField]
    private Transform SelectTransform;


    Stopwatch st = new Stopwatch();
    Levels levels;

    public delegate void BoardGameIsReady();
    public static event BoardGameIsReady OnBoardReady;
    public static event BoardGameIsReady OnBoardGrounded;

    public int CurrentSeed { get; private set; }

    void OnEnable()
    {
        Levels.OnLevelDataLoaded += Levels_OnLevelDataLoaded1;
        Brick.BrickGround += Brick_BrickGround;
    }

    /// <summary>
    /// Each Brick raises the static BrickGround event when its drop lands. When the number of
    /// landings reaches lBrick.Count, the stopwatch started in BoardDown stops, OnBoardGrounded
    /// fires and the counter starts again from zero.
    /// </summary>
    int Grounded = 0;
    private void Brick_BrickGround()
    {
        Grounded++;
        if (Grounded == lBrick.Count)
        {
            st.Stop();
            OnBoardGrounded();
            Grounded = 0;
            UnityEngine.Debug.Log("StopWatch: "+st.ElapsedMilliseconds);
        }
    }

    void OnDisable()
    {
        Levels.OnLevelDataLoaded -= Levels_OnLevelDataLoaded1;
        Brick.BrickGround -= Brick_BrickGround;
    }

    int GetRandomSeed()
    {
        Random rand = new Random();
        // An int's hash code is the int itself, so the seed lies between 1,000,000,000 and
        // 1,931,315,527 and is never the 0 that BuildLevel reads as "pick one".
        int rndSeed = rand.Next(1000000000,1931315528);
        return rndSeed.GetHashCode();
    }

    /// <summary>
    /// A local level is built at once from one of its five seeds; a network level is only requested
    /// here and gets built later in Levels_OnLevelDataLoaded1 using seed1.
    /// </summary>
    public void NewGame(bool isLocal, int world, int index)
    {
        levels = GetComponent<Levels>();

        if (isLocal)
        {
            CurrentLevel = levels.GetLevelAsset(world, index);
            BuildLevel(ReturnRandomSeed(CurrentLevel));
        }
        else
        {
            levels.GetLevelNet(index);
        }

    }

    /// <summary>
    /// Sets each brick's starting height, and a later Down call drops the brick from there.
    /// </summary>
    public void BoardUP(float y)
    {
        foreach (var item in lBrick)
        {
            item.Upp(y);
        }
    }

    /// <summary>
    /// Speed grows and the delay shrinks with the brick count: 100 bricks with speed 0.01 and delay
    /// 1 give sped 0.1 and a 0.1 s delay between bricks. The stopwatch is reset and started here
    /// and stopped by Brick_BrickGround.
    /// </summary>
    public IEnumerator BoardDown(float delay, float speed)
    {
        float sped = speed * lBrick.Count*0.1f;
        float dely = (delay / lBrick.Count)*10f;

        Debug.Log("speed: "+sped + "delay:"+dely);

        st.Reset();
        st.Start();

        foreach (var item in lBrick)
        {
            item.Down(sped);

            yield return new WaitForSeconds(dely);
        }
    }

    int ReturnRandomSeed(Levels.Info li)
    {
        // Unseeded, so the seed chosen for the same level can differ from one call to the next;
        // Next(0, 5) returns 0 to 4.
        Random rm = new Random();
        int[] seeds = new int[5];
        seeds[0] = li.seed1;
        seeds[1] = li.seed2;
        seeds[2] = li.seed3;
        seeds[3] = li.seed4;
        seeds[4] = li.seed5;

        return  seeds[rm.Next(0, 5)];
    }

    /// <summary>
    /// Relies on the levels field set by an earlier NewGame call. A virtual game keeps bare
    /// components, while a real one builds with a random seed.
    /// </summary>
    public void NewTempGame(bool virtualGame)
    {
        CurrentLevel = levels.GetTempLevel();
        if (virtualGame)
        {
            BuildVirtualLevel();
        }
        else
        {
            BuildLevel(0);
        }
    }

    /// <summary>
    /// Build new Game
    /// </summary>
    /// <param name="seed">Random seed for the layout, write 0 for random</param>
    private void BuildLevel(int seed)
    {
        if (seed == 0)
        {
            seed = GetRandomSeed();
        }

        CurrentSeed = seed;
        // The same seed and layout give the same types and IDs, because Randomize and the ID draw
        // both use this generator.
        pseudRandom = new Random(seed); // make a same random seed

        // Clean has to run before LoadNewLayout and ParseLayout because it resets brickCount and
        // typeGroup, which both of them build on.
        Clean();

        LoadParentBricks();

        // --------------------------Load new level
        LoadNewLayout();

        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            heightOffset = 2.55f;
        }

        ParseLayout(false);

        TotalCount = lBrick.Count;
        GameManager.CurrentLevelJson = CurrentLevel;


        // Raised only for real builds, since BuildVirtualLevel never raises it.
        OnBoardReady();
    }

    /// <summary>
    /// Builds the same way as BuildLevel but always with a fresh random seed, keeping its bricks as
    /// components on "tempBrick" objects and raising no event.
    /// </summary>
    private void BuildVirtualLevel()
    {
        int seed = GetRandomSeed();
        CurrentSeed = seed;

        pseudRandom = new Random(seed); // make a same random seed

        // clean up bricks and lBrick
        Clean();
        // Load all parent bricks from gameobject tag
        LoadParentBricks();
        // --------------------------Load Random level
        LoadNewLayout();

        ParseLayout(true);

        TotalCount = lBrick.Count;
        GameManager.CurrentLevelJson = CurrentLevel;
    }

    private void Levels_OnLevelDataLoaded1(Levels.Info li)
    {
        CurrentLevel = li;
        // A response with empty level data is ignored and the current board is left as it is.
        if (CurrentLevel.LevelData != string.Empty)
        {
            UnityEngine.Debug.Log("Recived server data, levelDataLenght: " + CurrentLevel.LevelData.Length);
            Clean();
            BuildLevel(li.seed1);
        }
    }

    void OnDestroy()
    {
        Levels.OnLevelDataLoaded -= Levels_OnLevelDataLoaded1;
    }

    /// <summary>
    /// Looks at live neighbours on the same layer exactly two columns away, since a brick spans two
    /// columns, in rows Y-1 to Y+1. A side counts as open when every such neighbour is dead or none
    /// exists, and the brick is free when either side is open. For a brick at X=4, Y=5, a live
    /// brick at X=6, Y=6 closes the right side, but with nothing at X=2 the brick is still free.
    /// Bricks on top are not checked here.
    /// </summary>
    public bool isFree(Brick ba)
    {
        bool left = true;
        bool rigth = true;

        int tempX = ba.X, tempZ = ba.Z;

        foreach (var item in lBrick)
        {

            // rigth check
            if (item.Z == tempZ && item.Y == ba.Y && item.X == tempX + 2 ||
                item.Z == tempZ && item.Y == ba.Y + 1 && item.X == tempX + 2 ||
                item.Z == tempZ && item.Y == ba.Y - 1 && item.X == tempX + 2)
            {
                rigth &= item.isDead;
            }


            // left check
            if (item.Z == tempZ && item.Y == ba.Y && item.X == tempX - 2 ||
               item.Z == tempZ && item.Y == ba.Y + 1 && item.X == tempX - 2 ||
               item.Z == tempZ && item.Y == ba.Y - 1 && item.X == tempX - 2)
            {
                left &= item.isDead;
            }

        }

        if (left || rigth)
            return true;

        return false;
    }

    /// <summary>
    /// Checks only type equality and isFree for both bricks. Fast mode skips the history record and
    /// all visual effects.
    /// </summary>
    public bool isMatch(Brick br1, Brick br2, bool fast)
    {
        if (br1.Type == br2.Type)
            if (isFree(br1) && isFree(br2))
            {
                if (!fast)
                {
                    // add historay record
                    JustKilled.Clear();
                    JustKilled.Add(br1);
                    JustKilled.Add(br2);
                }


                // kill
                br1.Kill(fast);
                br2.Kill(fast);

                // remove from list
                lBrick.Remove(br1);
                lBrick.Remove(br2);

                return true;
            }

        // deselect
        br1.Deselect(0.5f, fast);
        br2.Deselect(0.5f, fast);
        return false;
    }

    /// <summary>
    /// The destroyed components still hold their coordinates, type, ID and Position, which
    /// PlaceBrick copies into new objects. isDead is cleared first because Create copies it, and
    /// the restored bricks are added back to lBrick.
    /// </summary>
    public bool RestoreJustKilled()
    {
        int id = lBrick.Count;
        if (JustKilled.Count == 2)
        {
            JustKilled[0].isDead = false;
            JustKilled[1].isDead = false;
            PlaceBrick(JustKilled[0].Position, JustKilled[0]);
            PlaceBrick(JustKilled[1].Position, JustKilled[1]);
            JustKilled.Clear();
            Debug.Log(id + " " + lBrick.Count);
            return true;
        }

        return false;
    }
    /// <summary>
    /// Walks the live bricks on higher layers whose X and Y are each within one of this brick's,
    /// moving closestBrick upward as it finds them. The brick is on top only if none is found. A
    /// brick at X=4, Y=2, Z=0 is covered by a live brick at X=5, Y=3, Z=1. A brick with ID 0 skips
    /// the scan and counts as on top.
    /// </summary>
    public bool isOnTop(Brick tempBrick)
    {
        Brick closestBrick = tempBrick;

        if (tempBrick.ID != 0)
        {
            foreach (var item in lBrick)
            {

                if (!item.isDead && closestBrick.Z < item.Z)
                {
                    if (item.X == tempBrick.X || item.X == tempBrick.X - 1 ||
                        item.X == tempBrick.X + 1)
                    {
                        if (item.Y == tempBrick.Y ||
                            item.Y == tempBrick.Y + 1 ||
                            item.Y == tempBrick.Y - 1)
                        {
                            closestBrick = item;
                        }
                    }

                }
            }
        }

        if (closestBrick.ID == tempBrick.ID)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void Deselect()
    {
        foreach (var item in lBrick)
        {
            if (item.isSelected)
            {
                item.Deselect(0, false);
            }
        }
    }

    public Brick GetBrick(int ID)
    {
        // Returns null when no brick in lBrick has the given ID.
        return lBrick.Find(br => br.ID == ID);
    }

    /// <summary>
    /// Gives the number of types, which is bricks / 4 when the count divides evenly and 0
    /// otherwise: 144 bricks give 36 types, while 142 give 0, which stops ParseLayout.
    /// </summary>
    private int CheckGroupsCount()
    {
        int r = 0;
        int res = Math.DivRem(brickCount, 4, out r);
        if (r == 0)
            return res;
        else
            return 0;

    }

    /// <summary>
    /// The brick's type picks its prefab from the cache, so every type must be a valid index into
    /// ParentBricks.
    /// </summary>
    private GameObject PlaceBrick(Vector3 startPos, Brick br)
    {
        GameObject temp = Instantiate(ParentBricks[br.Type], startPos, ParentBricks[br.Type].transform.rotation) as GameObject;
        temp.AddComponent<Brick>().Create(br);

        lBrick.Add(temp.GetComponent<Brick>());
        temp.name = br.ID.ToString();

        return temp;
    }
    private void CleanParticles()
    {
        GameObject[] par = GameObject.FindGameObjectsWithTag("SelectParticle");
        if (par.Length > 0)
        {
            foreach (var item in par)
            {
                DestroyImmediate(item);
            }
        }
    }
    /// <summary>
    /// Live bricks are destroyed at once, while dead ones were already scheduled for destruction by
    /// Kill.
    /// </summary>
    public void Clean()
    {
        CleanParticles();

        if (lBrick != null)
            foreach (var item in lBrick)
            {
                if (!item.isDead)
                    item.KillNow();
            }

        brickCount = 0;
        typeGroup = new int[36];

        lBrick.Clear();

        JustKilled.Clear();
    }

    /// <summary>
    /// Returns false when any brick has a brick of the same type directly above or below it, with X
    /// and Y each within one.
    /// </summary>
    private bool IsLayoutLegit()
    {

        foreach (var item in lBrick)
        {
            Brick temp = item;

            List<Brick> beAllowed = lBrick.FindAll(f => {
                if (f.X == temp.X || f.X == temp.X + 1 || f.X == temp.X - 1)
                {
                    if (f.Y == temp.Y || f.Y == temp.Y + 1 || f.Y == temp.Y - 1)
                    {
                        if (f.Type == temp.Type)
                        {
                            return f.Z == temp.Z + 1 || f.Z == temp.Z - 1;
                        }
                    }


                }


                return false;
            });

            if (beAllowed.Count > 0)
            {
                return false;
            }
        }

        return true;
    }
    // parse layers (iBoard)
    private void ParseLayout(bool virtualGame)
    {
        var Colors = new Color32[]
            { NormalColor, SelectionColor,HintColor};


        Vector3 rndPos = Vector3.zero;
        int imax = CheckGroupsCount();

        if (iBoard.Length == 0)
        {
            Debug.LogError("iBoard.length 0");
        }

        if (imax == 0)
        {
            Debug.LogError("Wrong Amount of Bricks, add or remove some! GroupCOunt:" + imax);
            return;
        }


        // Rows and columns stop one short of the edge because the pattern check reads y + 1 and x
        // + 1.
        for (int layers = 0; layers < CurrentLevel.Layers; layers++)
        {
            for (int y = 0; y < h - 1; y++)
            {
                for (int x = 0; x < w - 1; x++)
                {
                    // The cell values 1, 2 / 3, 4 at (y, x), (y, x+1), (y+1, x) and (y+1, x+1)
                    // make one brick with X=x, Y=y and Z=layer.
                    if (iBoard[layers, y, x] == 1 && iBoard[layers, y, x + 1] == 2 &&
                        iBoard[layers, y + 1, x] == 3 && iBoard[layers, y + 1, x + 1] == 4)
                    {
                        int rnd = Randomize(imax);
                        // A six-digit ID from the seeded generator; it is never 0, so isOnTop
                        // treats it as a real brick. A drawn ID already taken moves up to a free one.
                        int zrnd = pseudRandom.Next(100000, 200000);
                        while (lBrick.Exists(b => b.ID == zrnd))
                            zrnd++;

                        // With the default BrickOffset, x=4, y=2, layer 1 lands at (2, 0.41,
                        // -1.36) plus the scene offset.
                        rndPos = new Vector3(x * BrickOffset.x, (layers * BrickOffset.y),
                        y * BrickOffset.z) + positionOffset[SceneManager.GetActiveScene().buildIndex];

                        // In real mode this object only carries the data into PlaceBrick and is
                        // destroyed afterwards; in virtual mode it stays and is the brick.
                        GameObject tempvar = new GameObject("tempBrick");

                        Brick br = tempvar.AddComponent<Brick>().Create(x, y, layers, rnd, zrnd, rndPos, Colors, ParticleDestory, SelectTransform);

                        // create brick
                        if (!virtualGame)
                        {
                            PlaceBrick(rndPos, br);
                            DestroyImmediate(tempvar);
                        }
                        else
                        {
                            lBrick.Add(br);
                        }
                    }

                }
            }
        }

        Debug.Log("All bricks: " + lBrick.Count);
    }
    /// <summary>
    /// Each character must be one digit, since int.Parse throws on anything else. The length must
    /// be a whole multiple of 576, and 1152 characters give 2 layers. Layers past layerCount keep
    /// their old iBoard values, but ParseLayout reads only up to CurrentLevel.Layers.
    /// </summary>
    private void LoadNewLayout()
    {
        int s = 0, t = 0;
        int rem;
        int levelSize = 576;

        string levelData = CurrentLevel.LevelData;

        if (levelData == null)
        {
            Debug.Log("No level string, return!");
            return;
        }

        int layerCount = Math.DivRem(levelData.Length, levelSize, out rem);

        if (rem != 0)
        {
            Debug.LogError("Bad level array size: " + levelData.Length);
            return;
        }


        // construct levelobj
        for (int K = 0; K < layerCount; K++)
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    t = int.Parse(levelData.Substring(s, 1));
                    iBoard[K, y, x] = t;

                    if (t == 1)
                        brickCount++;



                    s++;
                }

        // These overwrite the level's stored brick and layer counts with the values counted here.
        CurrentLevel.Bricks = brickCount;
        CurrentLevel.Layers = layerCount;

        Debug.Log("Loaded Bricks: " + CurrentLevel.Bricks + ", Layers: " + CurrentLevel.Layers);
    }

    // randomize exists bricks
    private int Randomize(int maxx)
    {
        bool breakk = false;
        int res = -1;

        while (!breakk)
        {
            res = pseudRandom.Next(0, maxx);
            if (typeGroup[res] < 4)
            {
                typeGroup[res]++;
                return res;
            }
        }

        return -1;
    }

    // load tag objects for cache

    private void LoadParentBricks()
    {
        if (ParentBricks.Length != 36)
        {
            ParentBricks = GameObject.FindGameObjectsWithTag("brick"); // update cache
            Debug.Log("BricksLoaded, count: " + ParentBricks.Length);
        }
    }


}
