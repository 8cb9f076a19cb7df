using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts the round's scaled time in whole seconds; it stops in the lose menu.
/// </summary>
public class Timer : MonoBehaviour {

    private Text myText;
    private float time;
    private bool addingTime = true;

    void Awake () {
        myText = GetComponent<Text>();
    }

    void Update () {
        if (addingTime)
        {
            time += Time.deltaTime;
            myText.text = ((int)time).ToString();
        }
    }

    public void StopTimeInLoseMenu()
    {
        addingTime = false;
    }

    public void StartAddingTime()
    {
        addingTime = true;
    }
}
