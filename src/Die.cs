/*
 * Drops the object along its parent's down axis by ten times a curve and flattens it, both sampled
 * at t, which stops just past 1.
 */
using UnityEngine;

public class Die : MonoBehaviour
{
    Vector3 initialScale;
    Vector3 initialPos;

    public AnimationCurve fallScaleCurve;
    public AnimationCurve fallPosCurve;

    public float speed;
    public float t = 1;

    // Start is called before the first frame update
    void Start()
    {
        initialScale = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        initialPos = transform.parent.transform.position;

        if (t <= 1) t += Time.deltaTime * speed;

        transform.position = initialPos - transform.parent.transform.up * fallPosCurve.Evaluate(t) * 10;
        // Depth grows by the curve value and width shrinks by a fifth of it; e.g. a value of 0.5
        // gives +0.5 z and -0.1 x.
        transform.localScale = initialScale + Vector3.forward * fallScaleCurve.Evaluate(t) - Vector3.right * fallScaleCurve.Evaluate(t) / 5;
    }
}
