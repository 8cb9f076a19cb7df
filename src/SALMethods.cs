using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kept across scenes: the first menu visit flag and the choices saved in PlayerPrefs.
/// </summary>
public class SALMethods : MonoBehaviour {

    public static SALMethods Instance;
    public bool firstTimeInMenu = true;
    public List<Sprite> cardbackSprites;

    void Awake () {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool CheckIfNoAds()
    {
        return PlayerPrefs.GetInt("NoAds", 0) == 1;
    }

    public void SaveNoAds()
    {
        PlayerPrefs.SetInt("NoAds", 1);
    }

    public Sprite GetCardbackSprite()
    {
        return cardbackSprites[PlayerPrefs.GetInt("Cardback", 0)];
    }
}
