/*
 * Holds a block's links in a chain and its repeat count; while Main.playingSecuence is false,
 * loopNumber is copied back from number every frame.
 */
using UnityEngine;

public class Block : MonoBehaviour
{    
	public GameObject next;
	public GameObject previous;

	public GameObject head;
	public GameObject bottom;
	public GameObject bond;

	public int number;

    [HideInInspector] public int loopNumber;

	Color color;

    void Start()
    {
        loopNumber = number;
    }

    // Update is called once per frame
    void Update()
    {
        if (!Main.playingSecuence)
        {
            loopNumber = number;
        }
    }    
}
