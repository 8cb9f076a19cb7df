/*
 * Drives the lose menu and its one-time continue option. ActivateLoseMenu (called on a loss) shows
 * the menu, halves time and stops spawning. While a continue is still allowed, it also polls
 * connectivity to enable or grey out the continue button. ContinuePlay shows an ad, resumes cards,
 * timer and spawning, and clears canContinue so later losses keep that button disabled. PlayAgain
 * reloads the current scene and BackToMainMenu loads build index 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButtonBehaviour : MonoBehaviour {

    public GameObject loseMenu;
    public GameObject edgeOfTable;
    public Timer myTimer;
    public Button continueButton;
    public Image continueButtonImage;
    public Text contiuneButtonText;
	private bool canContinue=true;

    private void Awake()
    {
        // When CheckIfNoAds returns true the continue label is replaced with plain "continue".
        if (SALMethods.Instance.CheckIfNoAds())
        {
            contiuneButtonText.text = "continue";
        }
    }
    public void PlayAgain()
    {
        Time.timeScale = 0.5f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void BackToMainMenu()
    {
        SceneManager.LoadSceneAsync(1);
    }

    public void ActivateLoseMenu()
    {
        loseMenu.SetActive(true);
        Time.timeScale = 0.5f;
        edgeOfTable.SetActive(false);
        GameManager.Instance.CancelSpawning();
        if (canContinue)
        {
            // Started and stopped by name, because StopCoroutine with a string only stops
            // coroutines started through the string overload.
            StartCoroutine("CheckInternetConnection");
        }
        else
        {
            // Once a continue has been used, polling stops and the button stays disabled and grey.
            StopCoroutine("CheckInternetConnection");
            ContinueButtonColorChanger(false, Color.gray);
        }
    }

    public void ContinuePlay()
    {
        Advertisement.Show();
        // WaitForSeconds uses scaled time, so the 0.2 s wait in ContinuePlayScaleTime lasts about
        // 2 real seconds at this 0.1 scale. After that wait, time returns to 0.5 and the table
        // edge is re-enabled.
        Time.timeScale = 0.1f;
        StartCoroutine(ContinuePlayScaleTime());
        GameManager.Instance.canGo = true;
        edgeOfTable.SetActive(false);
        myTimer.StartAddingTime();
        GameManager.Instance.SpawnAgain();
		canContinue=false;
        StopCoroutine("CheckInternetConnection");
        loseMenu.SetActive(false);
    }
    private void ContinueButtonColorChanger(bool activation, Color color)
    {
        continueButton.enabled = activation; 
        continueButtonImage.color = color;
        contiuneButtonText.color = color;
    }

    IEnumerator ContinuePlayScaleTime()
    {
        yield return new WaitForSeconds(0.2f);
        Time.timeScale = 0.5f; 
        edgeOfTable.SetActive(true);
    }

    IEnumerator CheckInternetConnection()
    {
        float timeCheck = 2f; 
        while (true)
        {
            WWW www = new WWW("http://google.com");
            float startTime = Time.fixedTime;
            yield return www;
            if (www.error == null)
            {
                Debug.Log("INTERNET: Success");
            	if (canContinue)
            	{
                	ContinueButtonColorChanger(true, Color.white);
           		}
            }
            else
            {
                ContinueButtonColorChanger(false, Color.gray);
                Debug.Log("INTERNET: fail");
            }
            www.Dispose();
            float elapsedTime = Time.fixedTime - startTime;
            if (elapsedTime < timeCheck)
            {
                // Pads each cycle to at least 2 seconds: a request taking 0.5 s is followed by a
                // 1.5 s wait.
                yield return new WaitForSeconds(timeCheck - elapsedTime);
            }
        }
    }

}
