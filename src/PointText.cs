/*
 * Floating score label: GO shows the value with a plus sign in the given color, makes it rise at
 * upSpeed units per second, and destroys it after m_TimeOut seconds; a value of 50 shows +50.
 */
using UnityEngine;

public class PointText : MonoBehaviour 
{
    TextMesh tm;       
    [SerializeField]
    private float m_TimeOut = 1.0f;
    public float upSpeed = 2;
    public float growSpeed = 0.01f;
    public float startSize = 0.01f;


	public void GO (int val, Color32 col)
	{
        tm = GetComponent<TextMesh>();
        tm.text = "+" + val.ToString();
        tm.color = col;
        Invoke("DestroyNow", m_TimeOut);
        tm.characterSize = startSize;
        go = true;
	}

    bool go = false;
    void Update()
    {
        if (go)
            transform.position += Vector3.up * Time.deltaTime * upSpeed;
    }

    void DestroyNow()
    {
        Destroy(gameObject);
    }
	
}
