/*
 * Flickers the attached Light: every Speed seconds it sets the intensity to the sine of Intens
 * times that frame's deltaTime, and uses the same value for a red-to-yellow color.
 */
using UnityEngine;

public class LightDisturb : MonoBehaviour 
{
    private float delay;
    public float Speed = 1;
    public float Intens = 500;
    float sins;
    Light lght;

	void Start () 
    {
        lght = GetComponent<Light>();
	}

	void Update ()
    {
        
        delay += Time.deltaTime;

        if (delay > Speed)
        {
            sins = Mathf.Sin(Intens * Time.deltaTime);
            lght.intensity = sins;
            lght.color = new Color(1, sins, 0);
            delay = 0;
        }
	}
}
