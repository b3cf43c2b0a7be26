/*
 * Offsets the object along its parent's up axis and grows its scale evenly, both by curves sampled
 * at t, following the parent every frame.
 */
using UnityEngine;

public class Bounce : MonoBehaviour
{
    Vector3 initialPos;
    Vector3 initialScale;

    public AnimationCurve bounceCurve;
    public AnimationCurve squishCurve;

    public float speed;
    public bool suma;
    public float t = 1f;

    // Start is called before the first frame update
    void Start()
    {
        initialScale = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        initialPos = transform.parent.transform.position + Vector3.forward * (suma ? 0.1f : 0);

        // t only advances while it is at most 1, so it stops just past 1; setting t lower replays
        // the curves.
        if (t <= 1) t += Time.deltaTime * speed;

        transform.position = initialPos + transform.parent.transform.up * bounceCurve.Evaluate(t);
        transform.localScale = initialScale + Vector3.one * squishCurve.Evaluate(t);
    }
}
