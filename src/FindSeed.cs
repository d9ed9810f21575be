/*
 * Plays a board greedily to see how many bricks remain. FindSolution copies the bricks, then each
 * round finds uncovered bricks with an open side, groups them by Type and removes the pair of the
 * lowest Type, until the board is empty or no pair is left. It returns a ReturnData with the
 * caller's id, the number of bricks left (0 means cleared) and the elapsed milliseconds. Unlike
 * FifthSense it never branches, and each call given two or more bricks rebuilds the lists, so one
 * instance can be reused.
 */
using System.Collections.Generic;
using System;
using System.Diagnostics;
using UnityEngine;

public class FindSeed  {

    List<Brick> freeBricks;
    List<Brick> pairedBricks;
    List<Brick> boardSet;
  
    int[] groups = new int[36];
    Stopwatch st = new Stopwatch();

    public static int Wins = 0, Fail;

    public long Time { get; private set; }

    public struct ReturnData
    {
        public int Calculation;
        public int RestBricks;
        public float Time;
    }

    public delegate void FindSeedReady(ReturnData rd);
    public static event FindSeedReady OnFindSeedReady;

    

    public ReturnData FindSolution(List<Brick> bricks, int id)
    {
        // Reset clears the previous elapsed time; the clock starts only after the copies are made.
        st.Reset();
        if (bricks.Count >= 2)
        {
            freeBricks = new List<Brick>();
            pairedBricks = new List<Brick>();
            boardSet = new List<Brick>();
            groups = new int[36];
            boardSet.AddRange(bricks);
            st.Start();
        }

        while (boardSet.Count != 0)
        {
            if (UpdateFreeList())
            {
                int p = SortbyPairs();
                if(p>0) 
                    MatchRemove();
                else
                    break;
            }
            else
            {
                break;
            }
                
        }
        st.Stop();
        ReturnData rd = new ReturnData();
        // Echoes the caller's id so results can be matched to requests.
        rd.Calculation = id;
        rd.RestBricks = boardSet.Count;
        // ElapsedMilliseconds is a long and is stored here as a float.
        rd.Time = st.ElapsedMilliseconds;
        return rd;
    }

    /// <summary>
    /// SortbyPairs scans types in ascending order, so indices 0 and 1 hold the lowest-Type pair;
    /// other pairs wait for the next round, when freeBricks is rebuilt.
    /// </summary>
    void MatchRemove()
    {
        boardSet.Remove(pairedBricks[0]);
        boardSet.Remove(pairedBricks[1]);      
    }


    /// <summary>
    /// Returns false with fewer than two candidates, because no pair can then exist.
    /// </summary>
    bool UpdateFreeList()
    {
        int count = 0;
        freeBricks.Clear();

        for (int i = 0; i < boardSet.Count; i++)
        {
            Brick b = boardSet[i];

            if (isOnTop(b) && isFree(b))
            {
                freeBricks.Add(b);
                count++;
            }
        }
        if (count >= 2) return true; else return false;

    }

    /// <summary>
    /// Only the first two bricks of each type go into pairedBricks; the return value counts types
    /// with a pair, not bricks.
    /// </summary>
    int SortbyPairs()
    {
        int count = 0;
        int pairs = 0;
        pairedBricks.Clear();

        for (int a = 0; a < 36; a++)
        {

            Brick[] sameType = freeBricks.FindAll(br => br.Type == a).ToArray();
            count = sameType.GetLength(0);
            if (count >= 2)
            {
                pairedBricks.Add(sameType[0]);
                pairedBricks.Add(sameType[1]);
                groups[a] += count;
                pairs++;
            }

        }

        return pairs;

    }

    /// <summary>
    /// free1 covers the side at X-2 and free2 the side at X+2, each for rows Y-1..Y+1 on the same
    /// Z; a live neighbour on a side sets its flag false.
    /// </summary>
    bool isFree(Brick ba)
    {

        bool free1 = true; bool free2 = true;
        int xsend = ba.X; int ysend = ba.Y; int zsend = ba.Z;

        for (int i = 0; i < boardSet.Count; i++)
        {

            Brick b = boardSet[i];

            if ((b.Z == zsend && b.Y == ysend && b.X == (xsend + 2)) || (b.Z == zsend && b.Y == (ysend + 1) && b.X == (xsend + 2) || (b.Z == zsend && b.Y == (ysend - 1) && b.X == (xsend + 2))))
            {
                free2 &= b.isDead;
            }

            if ((b.Z == zsend && b.Y == ysend && b.X == (xsend - 2)) || (b.Z == zsend && b.Y == (ysend + 1) && b.X == (xsend - 2) || (b.Z == zsend && b.Y == (ysend - 1) && b.X == (xsend - 2))))
            {
                free1 &= b.isDead;
            }


        }

        if (free1 || free2) return true; else return false;
    }

    /// <summary>
    /// A brick is buried when some higher brick lies within one unit in X and Y; an ID of 0 skips
    /// the search and counts as on top.
    /// </summary>
    bool isOnTop(Brick tempBrick)
    {
        Brick aTop = tempBrick;

        if (tempBrick.ID != 0)
        {
            for (int i = 0; i < boardSet.Count; i++)
            {
                Brick searched = boardSet[i];
                if (aTop.Z < searched.Z)
                {
                    if (searched.X == (tempBrick.X) || searched.X == (tempBrick.X - 1) || searched.X == (tempBrick.X + 1))
                    {
                        if (searched.Y == (tempBrick.Y) || searched.Y == (tempBrick.Y + 1) || searched.Y == (tempBrick.Y - 1))
                        {



                            aTop = searched;

                        }
                    }

                }
            }
        }



        if (aTop.ID == tempBrick.ID) return true; else return false;


    }

}
