using UnityEngine;

/// <summary>
/// Shows the buttons for the active row and checks the player's tap against the active card.
/// </summary>
public class TouchManager : MonoBehaviour
{
    public static TouchManager Instance;

    public CardBehaviour activeCard;
    public GameObject twoCardButtons;
    public GameObject threeCardButtons;
    public Color exitColor;
    public ButtonBehaviour buttonBehaviour;
    public Timer timer;

    // The active row's cards by sideControl (1 to 3); index 0 is unused.
    private CardBehaviour[] rowCards = new CardBehaviour[4];

    private void Awake()
    {
        Instance = this;
    }

    public void ActivateButtons(int activeCardAmount, CardBehaviour card)
    {
        twoCardButtons.SetActive(activeCardAmount == 2);
        threeCardButtons.SetActive(activeCardAmount == 3);
        // A card of another row starts a new record.
        foreach (CardBehaviour rowCard in rowCards)
        {
            if (rowCard != null && rowCard.myQueueNumber != card.myQueueNumber)
            {
                rowCards = new CardBehaviour[4];
                break;
            }
        }
        rowCards[card.sideControl] = card;
    }

    /// <summary>
    /// Left is 1; Right is 2 of two cards; Middle is 2 and Right 3 of three cards.
    /// </summary>
    public void ChooseCard(int sideControl)
    {
        CardBehaviour chosen = rowCards[sideControl];
        if (!GameManager.Instance.canGo || chosen == null)
        {
            return;
        }
        int difference = Mathf.Abs(chosen.value - GameManager.Instance.nowActiveCardValue) == 12 ? 1 : chosen.value - GameManager.Instance.nowActiveCardValue;
        // One above or one below the current card, with 14 and 2 as neighbours.
        if (difference != 1 && difference != -1)
        {
            buttonBehaviour.ActivateLoseMenu();
            MusicManager.Instance.PlayLoseSound();
            GameManager.Instance.canGo = false;
            timer.StopTimeInLoseMenu();
            return;
        }
        activeCard.tag = "Untagged";
        activeCard.myAnimator.SetBool("goDown", true);
        chosen.RotateCard();
        chosen.MoveToMiddle(-chosen.transform.position.x);
        activeCard = chosen;
        GameManager.Instance.nowActiveCardValue = chosen.value;
        foreach (CardBehaviour other in rowCards)
        {
            if (other != null && other != chosen)
            {
                other.tag = "Untagged";
                other.myAnimator.SetBool(other.sideControl < chosen.sideControl ? "goLeft" : "goRight", true);
                other.ChangeCardColor(exitColor);
            }
        }
        rowCards = new CardBehaviour[4];
        GameManager.Instance.activeQueueNumber++;
        GameManager.Instance.AddScore(1);
        foreach (ChipBehaviour chip in FindObjectsOfType<ChipBehaviour>())
        {
            if (chip.myQueueNumber == chosen.myQueueNumber)
            {
                chip.ChipActivation();
            }
        }
    }
}
