/*
 * Finds and plays matching brick pairs on the board. UpdateFreeList gathers bricks that are on
 * top, alive and free. SortbyPairs then keeps the first two of each type that has at least two
 * free bricks, counting one move per such type. ShowHint, Play and Simulate all use the first
 * stored pair and call UpdateFreeList again after acting.
 */
using UnityEngine;
using System.Collections.Generic;

public class Simulator : MonoBehaviour {

	 Bank bank;
	 Board board; 
	 Score score;  
	 GameManager gm; 

	public int Moves{get;private set;}
    List<Brick> freeBricks = new List<Brick>();
	
	
	List<Brick> pairedBricks = new List<Brick>();
	
	/// <summary>
	/// Running per-type tallies of free bricks for the 36 types; SortbyPairs adds to them and
	/// nothing here clears them.
	/// </summary>
	int[] groups = new int[36];



    int scoreCombo;

    public bool Hint;


	void Start () {
		bank = GetComponent <Bank> ();
		board = GetComponent <Board> ();
		score = GetComponent <Score> ();
		gm = GetComponent <GameManager> ();

	}

    public bool UpdateFreeList() {

        // Lets a call made before Start still find the sibling components.
        if (board == null) {
			Start();
		}

        // With fewer than two bricks left no pair can exist, and the false result ends Simulate's
        // loop.
        if ( board.lBrick.Count >= 2)
        {
            freeBricks.Clear();
            foreach (Brick br in board.lBrick)
            {
                if (board.isOnTop(br) && !br.isDead && board.isFree(br))
                    freeBricks.Add(br);
            }
            SortbyPairs();
            return true;
        }
        else
        {
            Debug.Log("List count <= 2, seems like end to me!");
            return false;
        }
    }

	void SortbyPairs(){									// Get all posible match candidates

		int tempcount;
		Moves = 0;			// Reset Move count every step

		pairedBricks.Clear();		// Clear previous steps data
		
		for (int i = 0; i<36; i++){										// check a list with free (available bricks)
			List<Brick> tempList = freeBricks.FindAll (br => br.Type == i); // Find all bricks with same Type

			tempcount = tempList.Count;
			// A type with three or four free bricks still adds only its first two bricks and one
			// move.
			if (tempcount >= 2) {
                               // Add to paired brick list (if we have more than 2 free bricks; send them to pairedBricks List)
				pairedBricks.Add (tempList[0]);
				pairedBricks.Add (tempList[1]);
				groups[i]+=tempcount;
				Moves++;
			}
		}
	}

	bool CheckIfExist(int id){
		for (int i = 0; i< 36;i++){
			if (groups[i] >=2){
			return true;
			}
		}
		return false;
	}

	public void ShowHint(){

		// The first press spends one coin and highlights the stored pair. A second press turns the
		// highlight off without charge. With no coins, dialog 5 opens.
		if (bank.Cash > 0 && !Hint && pairedBricks.Count > 0 && board.lBrick.Count > 0) {
			Hint = !Hint;
			bank.Take (1, "Hint");
			pairedBricks[0].Hint(true);
            pairedBricks[1].Hint(true);
            UpdateFreeList();
        } else if (Hint) {
            Hint = false;
            pairedBricks[0].Hint(false);
            pairedBricks[1].Hint(false);
        } else 
        if (bank.Cash == 0) {

            gm.ShowDialog (5);
        }
    }
	 
	public void Play(){
        if (pairedBricks.Count > 0)
        {
            pairedBricks[0].Select(true);
            pairedBricks[1].Select(true);
            if (board.isMatch(pairedBricks[0], pairedBricks[1], true))
            {
                UpdateFreeList();
            }
        }
        else
        {
            gm.ShowDialog(6);
            gm.Dialogs[6].GetComponent<InfoPanel>().ShowInfo(0, "No more moves!");
        }
	}

	/// <summary>
	/// Keeps matching the first pair until none remain, scoring each match without popups when
	/// points is true, and returns how many bricks are left.
	/// </summary>
	public int Simulate(bool points){
		while (pairedBricks.Count > 0){
			pairedBricks[0].Select(true);
			pairedBricks[1].Select(true);
			if (board.isMatch(pairedBricks[0], pairedBricks[1], true)){
                if (points) score.Hit(false, Vector3.zero);
                if (!UpdateFreeList()){ break; }
            }

        }
		return board.lBrick.Count;
	}

}
