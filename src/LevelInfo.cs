/*
 * Asset holding one level's settings, seeds and data strings; Levels copies it into a plain Info
 * struct before use.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Level000", menuName = "Level", order = 1)]
public class LevelInfo : ScriptableObject
{
    public int LevelIndex;
    public string LevelName;
    public int Bricks;
    public int Layers;
    public int Cost;
    public int Points;
    public int seed1;
    public int seed2;
    public int seed3;
    public int seed4;
    public int seed5;
    public string LevelData;
    public string LevelImage;
}
