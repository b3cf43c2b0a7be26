using UnityEngine;

/// <summary>
/// No behaviour; the end of the chain is recognised by the object name "EndBlock".
/// </summary>
public class EndBlock : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
