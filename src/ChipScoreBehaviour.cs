/*
 * Floating score popup: SetActive places and enables it, after which it rises one world unit per
 * second, fades, and deactivates itself 2 seconds after each enable.
 */
using UnityEngine;
using System.Collections;

public class ChipScoreBehaviour : MonoBehaviour {

    private Transform myTransform;
    private SpriteRenderer sp;
    private Color orginalColor;

	// Use this for initialization
	void Awake () {
        sp = GetComponent<SpriteRenderer>();
        myTransform = GetComponent<Transform>();
        // Saved once so each reuse starts again from the original colour after the previous fade.
        orginalColor = sp.color; 
	}
    void OnEnable()
    {
        StartCoroutine("SetInActive");
        sp.color = orginalColor;
    }
	// Update is called once per frame
	void Update () {
        myTransform.Translate(Vector3.up * Time.deltaTime, Space.World);
        // Each frame keeps 97% of the current alpha, so the fade slows as it nears transparent.
        sp.color = Color.Lerp(sp.color, new Color(sp.color.r, sp.color.g, sp.color.b, 0), 0.03f);
	}
    public void SetActive(Vector3 position)
    {
        myTransform.position = position;
        gameObject.SetActive(true);
    }

    IEnumerator SetInActive()
    {
        yield return new WaitForSeconds(2f);
        gameObject.SetActive(false);
    }
}
