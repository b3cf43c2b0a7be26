using UnityEngine;

public class Explode : MonoBehaviour
{

    Vector3 initialScale;

    public AnimationCurve ScaleCurve;

    public GameObject explosion;
    public float speed;
    public float t = 1f;

    // Start is called before the first frame update
    void Start()
    {
        initialScale = transform.localScale;     
        
    }

    // Update is called once per frame
    void Update()
    {
        if (t <= 1) t += Time.deltaTime * speed;

        // The explosion object switches on once the animation is past 0.3, and stays on.
        if (t > 0.3f) { explosion.SetActive(true); }

        // Widens x at twice the rate of z from the same curve value.
        transform.localScale = initialScale + Vector3.right * ScaleCurve.Evaluate(t) / 10
                                            + Vector3.forward * ScaleCurve.Evaluate(t) / 20;
    }
}
