using UnityEngine;

public class Display : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Shows the live countdown of the enclosing block, which Block resets to number whenever
        // no sequence plays.
        GetComponent<TextMesh>().text = GetComponentInParent<Block>().loopNumber.ToString();
    }
}
