using UnityEngine;

/// <summary>
/// No behaviour of its own; it adds nothing to the object.
/// </summary>
public class Fall : MonoBehaviour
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
