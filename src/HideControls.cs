using UnityEngine;

public class HideControls : MonoBehaviour
{
    Collider col;
    // Start is called before the first frame update
    void Start()
    {
        col = GetComponent<Collider>();
        
    }

    // Update is called once per frame
    void Update()
    {
        // The collider is on only during playback or level loading, so clicks on the controls are
        // caught then.
        if (Main.playingSecuence || Main.loadNewLevel)
        {
            col.enabled = true;
        }else
        {
            col.enabled = false;
        }
        
    }
}
