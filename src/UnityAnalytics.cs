/*
 * Each method packs its arguments under fixed key names into a dictionary and posts it with
 * Analytics.CustomEvent under a fixed event name, so changing a key or a name changes what gets
 * recorded.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class UnityAnalytics : MonoBehaviour
{

	public UnityAnalytics()
	{
	}

	/// <summary>
	/// Sends gameOver with world, level, score and stars.
	/// </summary>
	public void Score( int world, int level, int score, int stars )
	{
		string eventName = "gameOver";
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("world", world);
		parameters.Add("level", level);
		parameters.Add("score", score);
		parameters.Add("stars", stars);

		Analytics.CustomEvent(eventName, parameters);
	}

	/// <summary>
	/// Sends deadEnd with world, level and the bricksLeft count.
	/// </summary>
	public void DeadEnd( int world, int level, int bricksLeft )
	{
		string eventName = "deadEnd";
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("world", world);
		parameters.Add("level", level);
		parameters.Add("bricksLeft", bricksLeft);

		Analytics.CustomEvent(eventName, parameters);
	}

	/// <summary>
	/// Sends levelBuy with world, level and the cash amount.
	/// </summary>
	public void LevelBuy( int world, int level, int cash )
	{
		string eventName = "levelBuy";
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("world", world);
		parameters.Add("level", level);
		parameters.Add("cash", cash);

		Analytics.CustomEvent(eventName, parameters);
	}

	/// <summary>
	/// Sends playAd with a scene name string and a cash amount.
	/// </summary>
	public void PlayAd(string scene, int cash)
	{
		string eventName = "playAd";
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("scene", scene);
		parameters.Add("cash", cash);

		Analytics.CustomEvent(eventName, parameters);
	}
}
