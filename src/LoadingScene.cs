/*
 * Shows a random loading tip, then loads the next scene in build order after one second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour {

    private int randomTip;
    public Text myText; 

    private void Awake()
    {
        // Range 1–6, with draws 1–3 all showing tip #1, so that tip appears half the time and each
        // other tip one time in six.
        randomTip = Random.Range(1, 7);

        switch (randomTip)
        {
            case 1:
            case 2:
            case 3:
                myText.text = "Tip #1\n You don't have to tap precisely on card, just tap the right or left side. Or in the middle, if you have three cards to choose.";
                break;
            case 4:
                myText.text = "Tip #2\n Collect casino chips – each one gives you 10 points.";
                break;
            case 5:
                myText.text = "Tip #3\n Sometimes you will see cards placed upside down. Don’t worry – if the other card doesn’t match, then the covered card is the one you need.";
                break;
            case 6:
                myText.text = "Tip #4\n You can only use continue button once per game";
                break;
        }
    }
    void Start () {
        StartCoroutine(LoadGame());
	}

    IEnumerator LoadGame()
    {
        yield return new WaitForSeconds(1f); 
        // Loads the scene whose build index follows this one.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex+1);
    }
}
