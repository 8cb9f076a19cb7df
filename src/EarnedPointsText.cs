/*
 * Each time the object is enabled, its Text shows the current GameManager score as "Earn: N
 * points".
 */
using UnityEngine;
using UnityEngine.UI;

public class EarnedPointsText : MonoBehaviour {

    private Text myText;

	// Use this for initialization
	public void Awake () {
        myText = GetComponent<Text>();
    }

    public void OnEnable()
    {
        myText.text = "Earn: " + GameManager.Instance.score + " points";
    }

}
