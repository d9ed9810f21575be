/*
 * Writes a credit line with Application.version into the Text on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class verInfo : MonoBehaviour {


	void Start () {
		GetComponent<Text>().text = string.Format("Zen Garden Mahjong v. {0}\r\n(C) 2016 Dranefen Mobile\r\nAll rights reseved.", Application.version);
	}
}
