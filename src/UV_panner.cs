using UnityEngine;

public class UV_panner : MonoBehaviour {

    MeshRenderer mr;
    Vector2 offset = new Vector2();
	// Use this for initialization
	void Start () {

        mr = GetComponent<MeshRenderer>();
	
	}
	
	// Update is called once per frame
	void Update ()
    {
       // Scrolls the texture left at 0.04 UV units per second; smoothDeltaTime evens out frame
       // spikes.
       offset += new Vector2(-0.04f, 0) * Time.smoothDeltaTime;
        if (offset.x <= -1)
            offset = Vector2.zero;

        mr.material.mainTextureOffset = offset;
	}
}
