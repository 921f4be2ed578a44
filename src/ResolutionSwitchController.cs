/*
 * Loads a texture by Resources path; a missing asset gives null.
 */
using UnityEngine;

public class ResolutionSwitchController
{
    public static Texture2D LoadTexture(string path)
    {
        return Resources.Load<Texture2D>(path);
    }
}
