/*
 * Rocks an icon back and forth without end between a random tilt and its mirror.
 */
using UnityEngine;

public class IconShake : MonoBehaviour
{
    public RectTransform iconTransform;
    private float t;
    private Quaternion from;
    private Quaternion to;
    private int randomAngle;
    private int speed;

    // Use this for initialization
    public void Start()
    {
        speed = Random.Range(1, 4);
        randomAngle = Random.Range(50, 100);
        // Integer division turns 50–99 into 5–9 degrees, and speed 1–3 sets how many half-swings
        // happen per second.
        randomAngle = randomAngle / 10;
        from = Quaternion.Euler(new Vector3(0, 0, randomAngle));
        to = Quaternion.Euler(new Vector3(0,0,-randomAngle));

    }
	
	// Update is called once per frame
	void Update () {
        t = Mathf.PingPong(Time.time * speed, 1);
        iconTransform.rotation = Quaternion.Slerp(from, to, t);
    }
}
