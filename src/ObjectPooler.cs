using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses inactive cards, chips and chip score popups, and instantiates a new one only when none is
/// free.
/// </summary>
public class ObjectPooler : MonoBehaviour
{
    // One prefab per card value, 2 to 14 in order.
    public List<GameObject> cardPrefabs;
    public GameObject chipPrefab;
    public GameObject chipScoreTextPrefab;

    private List<GameObject> cards = new List<GameObject>();
    private List<GameObject> chips = new List<GameObject>();
    private List<GameObject> chipScoreTexts = new List<GameObject>();

    public GameObject GetRandomCard(Vector2 position)
    {
        return GetCard(position, Random.Range(2, 15), 9999, 0, 0, false);
    }

    public GameObject GetCard(Vector3 position, int value, int queueNumber, int activeCardAmount, int sideControl, bool cardback)
    {
        GameObject card = GetPooled(cards, cardPrefabs[value - 2], value);
        CardBehaviour cardBehaviour = card.GetComponent<CardBehaviour>();
        // A reused card may still show the back it had last time; OnEnable sets the back only.
        cardBehaviour.sp.sprite = cardBehaviour.cardFront;
        cardBehaviour.myQueueNumber = queueNumber;
        cardBehaviour.activeCardAmount = activeCardAmount;
        cardBehaviour.sideControl = sideControl;
        // Set before activation, because OnEnable reads it.
        cardBehaviour.rotated = cardback;
        card.transform.position = position;
        card.SetActive(true);
        return card;
    }

    public void GetChip(Vector3 position, int queueNumber)
    {
        GameObject chip = GetPooled(chips, chipPrefab, 0);
        chip.GetComponent<ChipBehaviour>().myQueueNumber = queueNumber;
        chip.transform.position = position;
        chip.SetActive(true);
    }

    public void GetChipScoreText(Vector3 position)
    {
        GetPooled(chipScoreTexts, chipScoreTextPrefab, 0).GetComponent<ChipScoreBehaviour>().SetActive(position);
    }

    public void ClearList()
    {
        foreach (List<GameObject> pool in new[] { cards, chips, chipScoreTexts })
        {
            foreach (GameObject pooled in pool)
            {
                pooled.SetActive(false);
            }
        }
    }

    /// <summary>
    /// An inactive pooled object (for cards, one of the value asked for), or a new inactive copy of
    /// the prefab added to the pool.
    /// </summary>
    private GameObject GetPooled(List<GameObject> pool, GameObject prefab, int cardValue)
    {
        GameObject pooled = pool.Find(p => !p.activeSelf && (cardValue == 0 || p.GetComponent<CardBehaviour>().value == cardValue));
        if (pooled == null)
        {
            pooled = Instantiate(prefab);
            pooled.SetActive(false);
            pool.Add(pooled);
        }
        return pooled;
    }
}
