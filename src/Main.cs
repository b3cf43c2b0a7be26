using UnityEngine;

/// <summary>
/// Holds the playback state that the other scripts read.
/// </summary>
public class Main : MonoBehaviour
{
    public static bool playingSecuence;
    public static bool loadNewLevel;
}
