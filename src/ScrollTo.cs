using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScrollTo : MonoBehaviour {

	public int Screens = GameManager.LevelsCount;				// How many screens?
	public Transform ScreensContainer;	// Screens container
	
	List<Vector3> _positions;			// lenght between screens
	ScrollRect _scroll_rect;				// Scroll object
	Vector3 _lerp_target;				// coordinates
	bool _lerp;							// add smooth movement between screens

	void Start()
	{
		UpdateContainers (); 			// Init coordinates (position)
	}

	public void UpdateContainers (){					// Get active levels, set position values
		_scroll_rect = gameObject.GetComponent <ScrollRect> ();  // Get scroll object and add it to local variable 

		_positions = new List<Vector3>();	// create a new vector list

		if (Screens>0) {					// fill it with proper position values
			for (int i = 0; i < Screens; i++) {		// i - current level
				// Positions are sampled by moving the scroll rect to each normalized step and
				// reading where the container lands; with 5 screens the steps are 0, 0.25, 0.5,
				// 0.75, 1.
				_scroll_rect.horizontalNormalizedPosition = (float)i / (float)(Screens-1); // get normalized position value for scroll rect
				_positions.Add (ScreensContainer.localPosition);	// add local position for this screen to a grid 
			}
		}
		// Leaves the view on the first screen after sampling.
		_scroll_rect.horizontalNormalizedPosition = (float)0 / (float)(Screens - 1); // rezet position
	}

	public void ScrollToNR(int nr){				// Manualy scroll to proper level
		// nr is 1-based, so level 1 maps to position 0 and level Screens maps to 1.
		_scroll_rect.horizontalNormalizedPosition = (float)(nr-1) / (float)(Screens - 1); 
		Debug.Log("ScrollTO: "+nr);
		DragEnd();
	}
	void Update()
	{
		if (_lerp)
		{
			// Eases towards the target by a share of the gap each frame, and stops once within
			// 0.001 units.
			ScreensContainer.localPosition = Vector3.Lerp(ScreensContainer.localPosition, _lerp_target, 25*Time.deltaTime);
			if (Vector3.Distance(ScreensContainer.localPosition, _lerp_target) < 0.001f)
			{
				_lerp = false;
			}
		}
	}

	public void DragEnd()		// end of drag
	{
		_lerp = true;
		// Snaps to the nearest sampled screen position after a drag or jump.
		_lerp_target = FindClosestFrom(ScreensContainer.localPosition, _positions); // set lerp_target to the closest screen position
	}

	public void OnDrag()		// start drag
	{
		_lerp = false;
	}

	Vector3 FindClosestFrom(Vector3 start, List<Vector3> positions)
	{
		Vector3 closest = Vector3.zero;
		float distance = Mathf.Infinity;

		foreach (Vector3 position in _positions)
		{
			if (Vector3.Distance(start, position) < distance)
			{
				distance = Vector3.Distance(start, position);
				closest = position;
			}
		}

		return closest;
	}

}
