/*
 * Stretches a connector between a head block and its bottom block every frame, and destroys itself
 * once head is gone.
 */
using UnityEngine;

public class Bond : MonoBehaviour
{
	public GameObject head;
	public GameObject bottom;

	float xPos, xScale, yScale, yPos;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (head != null)
        {
			// Width is the gap from head's left edge to bottom's right edge; e.g. head at x 0 and
			// bottom at x 3, both width 1, give 4.
			xScale = Mathf.Abs((head.transform.position.x - head.transform.localScale.x/2) - (bottom.transform.position.x + bottom.transform.localScale.x / 2));
			yScale = (((xScale - 1.3f) / (xScale *5)) + xScale / 50) - 0.026f;
			transform.localScale = new Vector3(xScale, yScale, 1f);

			xPos = head.transform.position.x - head.transform.localScale.x/2 + transform.localScale.x/2;
			yPos = head.transform.position.y + head.transform.localScale.y / 2 + yScale / 2;
			transform.position = new Vector3(xPos, yPos, xScale/100);
		}
		else
		{
			Destroy(gameObject);
		}
    }
}
