/*
 * Shows GameManager's current score in the Text on the same object, each time ChangeScore is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreText : MonoBehaviour {

    private Text myText;

    public void Awake () {
        myText = GetComponent<Text>();
    }

    public void ChangeScore()
    {
        myText.text = GameManager.Instance.score.ToString();
    }
}
