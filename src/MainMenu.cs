/*
 * Runs the main menu screen. Awake locks landscape orientation, may show an ad, and either starts
 * Play Games sign-in on the first visit or turns off the button animators on later visits. Start
 * subscribes to purchase success so that no-ads gets recorded, then slows time for the opening
 * animations. Update sends Escape either to quitting or to closing the about panel, depending on
 * the animator's goToIdle flag. The button handlers load scenes by build index, open URLs, or set
 * animator bools that SideMenuReset clears after a delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Torvotor.Utils;
using Torvotor.Purchasing;

public class MainMenu : MonoBehaviour {

	#region Variables

	//PUBLIC
	public GameObject aboutUsMenu;
	public GameObject noAdsButton;
	public Animator aboutusMenuAnimator;
	public Animator moreAppsMenuAnimator;
    public System.Collections.Generic.List<Animator> buttonAnimatorList;
    private PurchasingManager purchasingManager;
    //PRIVATE

    #endregion

    #region Unity methods

    private string RateUsUrl
    {
        // Rate us link built from the app's store ID
        get
        {
            return "http://play.google.com/store/apps/details?id=" + "YOUR_APP_PACKAGE_ID";
        }
    }
    #endregion
    void Awake()
    {
        //Locking screen orientation
        Screen.orientation = ScreenOrientation.Landscape;

        purchasingManager = PurchasingManager.Instance;
        //For ads
        int rand = UnityEngine.Random.Range(0, 5);

        // The integer Range excludes its maximum, so rand is 0 to 4 and only 4 passes: about one
        // menu load in five reaches the ad logic.
        if (rand > 3)
        {
            int randRandirects = UnityEngine.Random.Range(0, 2);

            // randRandirects is 0 or 1, so the rewarded video is tried half the time, and only
            // when it is ready and no-ads hasn't been bought; otherwise the full-screen ad is the
            // fallback.
            if (randRandirects > 0 && Advertisement.IsReady("rewardedVideo") && !SALMethods.Instance.CheckIfNoAds())
            {
                Advertisement.Show("rewardedVideo");
            }
            else if (!SALMethods.Instance.CheckIfNoAds())
            {
                //Adding try catch for safety
                try
                {
                    AdMobManager.Instance.ShowFullScreen();
                }
                catch (System.NullReferenceException)
                {

                }
            }
            else if (SALMethods.Instance.CheckIfNoAds())
            {
                // The no-ads button is hidden only on this one-in-five path.
                noAdsButton.SetActive(false);
            }
        }

        if (SALMethods.Instance.firstTimeInMenu)
        {
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
            GooglePlayGames.PlayGamesPlatform.Activate();

            Social.localUser.Authenticate((bool result) => {
                print("logwanie: " + result);
            });
            SALMethods.Instance.firstTimeInMenu = false;
        }
        else
        {
            // firstTimeInMenu is cleared above, so every visit after the first disables each
            // button animator.
            for (int i = 0; i < buttonAnimatorList.Count; i++)
            {
                buttonAnimatorList[i].enabled = false;
            }
        }


    }

    //Use this for initialization
    void Start()
    {
        Torvotor.Purchasing.PurchasingManager.Instance.PurchaseSuccess += Instance_PurchaseSuccess;
        //Made to see every animation in slow mo
        StartCoroutine(WaitForAnimations(0.1f));
        // This runs after the coroutine starts, and WaitForSeconds counts scaled time, so the 0.1
        // s wait lasts 0.5 real seconds at 0.2 before the scale rises to 0.5.
        Time.timeScale = .2f;
    }

    // Update is called once per frame
    void Update()
    {
        // goToIdle true means the about panel is closed, so Escape quits; otherwise Escape closes
        // the panel.
        if (Input.GetKeyDown(KeyCode.Escape) && aboutusMenuAnimator.GetBool("goToIdle") == true)
        {
            ExitButton();
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && aboutusMenuAnimator.GetBool("goToIdle") == false)
        {
            AboutUsGoBack();
        }
    }
    private void Instance_PurchaseSuccess(Product product)
    {
        // This fires on any successful purchase and saves no-ads whatever the product is.
        SALMethods.Instance.SaveNoAds();
    }
    #region Button methods
    public void PlayButton()
    {
        //Loading the Cards(Game) scene
        SceneManager.LoadSceneAsync(2);
    }
    public void ExitButton()
    {
        //For making aplication close completely
        Application.Quit();
    }
    public void ShowAchi()
    {
        Debug.Log(UnityEngine.Social.localUser.authenticated);
        if (Social.localUser.authenticated)
        {
            UnityEngine.Social.ShowAchievementsUI();
        }
    }
    public void EnterShop()
    {
        SceneManager.LoadSceneAsync(4);
    }
    public void NoAds()
    {        
        purchasingManager.BuyProduct("NoAds");
    }
    // Bunch of Button methods

    public void AboutUs()
    {
        // Clearing goToIdle here makes Escape close this panel instead of quitting.
        aboutusMenuAnimator.SetBool("go", true);
        aboutusMenuAnimator.SetBool("goBack", false);
        aboutusMenuAnimator.SetBool("goToIdle", false);
    }

    public void MoreApps()
    {
        SceneManager.LoadSceneAsync(5);
    }

    public void AboutUsGoBack()
    {
        aboutusMenuAnimator.SetBool("goBack", true);
        StartCoroutine(SideMenuReset(true, 1));
    }

    public void MoreAppsGoBack()
    {
        moreAppsMenuAnimator.SetBool("goBack", true);
        // With about false, SideMenuReset only waits and sets nothing on either animator.
        StartCoroutine(SideMenuReset(false, 1));
    }
    
	public void OpenWWW () {
        // This is used for rate us
        Application.OpenURL(RateUsUrl);
	}

	public void OpenSocial (string www) {
        Application.OpenURL(www);
	}
    #endregion
    // Coroutines
    private IEnumerator WaitForAnimations (float time) {
        yield return new WaitForSeconds(time);

        // The scale stays at 0.5 afterwards; nothing here restores it to 1.
        Time.timeScale = 0.5f;
	}

    private IEnumerator SideMenuReset(bool about,float time)
    {
        yield return new WaitForSeconds(time);

        if (about)
        {
            aboutusMenuAnimator.SetBool("goToIdle", true);
            aboutusMenuAnimator.SetBool("go", false);
            aboutusMenuAnimator.SetBool("goBack", false);
        }

    }
}
