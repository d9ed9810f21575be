/*
 * Picks a UI color by world index, falling back to the first entry.
 */
using UnityEngine;

public class ImgLevelColor : MonoBehaviour
{
    public Color32[] UIcolors;

    public Color32 GetColor(int world)
    {
        if (world < UIcolors.Length)
            return UIcolors[world];

        return UIcolors[0];
    }
}
