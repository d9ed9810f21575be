/*
 * Tests whether a board can be cleared by repeatedly removing matching pairs of uncovered bricks
 * with an open side, and starts extra solver instances for alternative pairs. The constructor
 * copies the bricks, runs FindSolution and counts the outcome in the static Wins or Fail tallies.
 * Each round calls UpdateFreeList, then SortbyPairs, then Branch, which removes pairs and may add
 * nested FifthSense instances to the static Nodes list, each working on its own list of the
 * remaining bricks. Only a cold-start instance times the run and raises OnFifthReady with the
 * totals, and Clear resets the shared statics before a new run.
 */
using System.Collections.Generic;
using System;
using System.Diagnostics;
using UnityEngine;

public class FifthSense  {

	List<Brick> freeBricks = new List<Brick>();
    List<Brick> pairedBricks = new List<Brick>();
    List<Brick> boardSet = new List<Brick>();
    int[] groups = new int[36];
    Stopwatch st = new Stopwatch();

    /// <summary>
    /// Shared by every instance, including the nested ones from Branch, so totals accumulate until
    /// Clear is called.
    /// </summary>
    public static int Wins = 0, Fail = 0;
    /// <summary>
    /// Branch stops adding once this reaches 1000, which bounds how many nested searches one run
    /// can start.
    /// </summary>
    public static List<FifthSense> Nodes = new List<FifthSense>();

    public long Time { get; private set; }

    public struct ReturnData
    {
        public int Calculations;
        public int Wins;
        public int Fails;
    }

    public delegate void FifthSenseReady(ReturnData rd);
    public static event FifthSenseReady OnFifthReady;

    /// <summary>
    /// A board with fewer than two bricks is counted as neither a win nor a fail.
    /// </summary>
    public FifthSense(List<Brick> bricks, bool coldStart)
    {
        Time = -1;
        if(coldStart)
        st.Start();

        int result=0;
        if (bricks.Count >= 2)
        {
            boardSet.AddRange(bricks);
            result = FindSolution();
            // FindSolution returns 0 only when the board empties and -1 when it gets stuck.
            if(result == 0) {
                Wins++;
            } else {
                Fail++;
            }
        }
        if(coldStart)
        {
            st.Stop();
            Time = st.ElapsedMilliseconds;
            ReturnData rd = new ReturnData();
            // Nested solvers plus this root one; for example, 12 nodes report 13 calculations.
            rd.Calculations = Nodes.Count + 1;
            rd.Fails = Fail;
            rd.Wins = Wins;
            OnFifthReady(rd);
        }

    }

    public static void Clear()
    {
        Wins = Fail = 0;
        Nodes.Clear();
    }
    /// <summary>
    /// Each round needs at least two free bricks and at least one pair of the same Type, otherwise
    /// it returns -1; an empty board ends the loop with 0.
    /// </summary>
    public int FindSolution()
    {
        while (boardSet.Count != 0)
        {
            if (UpdateFreeList())
            {
                int p = SortbyPairs();
                if(p > 0)
                Branch(p);
                else
                {
                    return -1;
                }
                    
            }
            else
            {
                return -1;
            }
        }


        return boardSet.Count;
    }

    /// <summary>
    /// Steps through pairedBricks two at a time and removes each pair from this board. From the
    /// second pair onward (i &gt;= 2), while Nodes holds fewer than 1000, it also builds a nested
    /// solver on the board as it stands, which runs to completion inside its constructor before the
    /// loop continues. For example, 4 pairs give i = 0, 2 and 4, so three pairs are removed in this
    /// round.
    /// </summary>
    void Branch(int pairs)
    {
        for (int i = 0; i <= pairs; i += 2)
        {               
            boardSet.Remove(pairedBricks[i]);
            boardSet.Remove(pairedBricks[i + 1]);
            if(i>=2 && Nodes.Count<1000)
                Nodes.Add(new FifthSense(boardSet, false));
        }
    }


    /// <summary>
    /// Rebuilds freeBricks from scratch each round, because every removal can uncover or open other
    /// bricks.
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
    /// Scans types 0..35 and, for each type with two or more free bricks, records the first two
    /// found, so each type gives at most one pair. Three free bricks of type 5 add one pair and
    /// leave the third for a later round.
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
    /// Bricks are two X units wide, so neighbours sit at X±2 and Y within ±1 on the same Z. A side
    /// stays free when no neighbour is there or every neighbour there isDead.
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

        // A brick blocked on only one side still counts as free; only blocking on both sides rules
        // it out.
        if (free1 || free2) return true; else return false;
    }

    /// <summary>
    /// A brick counts as covered when a brick with a higher Z lies within one unit in both X and Y.
    /// Later matches are compared against aTop.Z, so only a brick higher than the last match
    /// replaces it, and the IDs are compared at the end, which relies on IDs being distinct. A
    /// brick with ID 0 skips the search and always counts as on top.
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
