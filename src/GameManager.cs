/*
 * Singleton that persists across scenes and runs the card game. GameStart places a first card and
 * seven starting rows, then InvokeRepeating calls SpawnTillLose every second to add a row of two
 * or three cards at the top. Each row holds the next value of a chain built by RandomizeNextValue,
 * where every step is one above or below the last, plus distractor values. Each row also takes the
 * next queue number, which cards compare with activeQueueNumber. AddScore counts points, and
 * loading build index 3 resets the state and restarts spawning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public Sprite cardBackSprite;
    public Sprite defaultCardback;
    private static GameManager instance = null;
    public static GameManager Instance
    {
        get
        {
            return instance;
        }
    }

    private static bool applicationIsQuitting = false;
    public static bool ApplicationIsQuitting
    {
        get { return applicationIsQuitting; }
        set { applicationIsQuitting = value; }
    }

    /// <summary>
    /// Z offset for rows spawned by SpawnTillLose; it grows by 0.001 every tick, so each later row
    /// gets a slightly larger z than the one before.
    /// </summary>
    public float preventFromSpawnOnTop;
    public int activeCardValueToSpawn;
    public int nextCardValueToSpawn;
    public int nowActiveCardValue;
    public ObjectPooler myObjectPooler;
	public int queueNumberParameter;
	public int activeQueueNumber;
    public List<int> cardValueList;
    public int bannedValue1;
    public TouchManager myTouchManager;
    public int score;
    public ScoreText myScoreText;
    public bool canGo;
    private bool canSpawnMultiple;
    private bool canSpawnChip;
    private bool initTurn;

    private void Awake()
    {
        // Any later instance destroys its own object, so the first one stays the singleton.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject); 
        myObjectPooler = FindObjectOfType<ObjectPooler>();
        myTouchManager = FindObjectOfType<TouchManager>();
        cardValueList = new List<int>();
		GameStart();
        initTurn = false;
    }

   
    /// <summary>
    /// Runs after each scene load; only the kept instance reacts, and only for build index 3. The
    /// old repeating spawn is cancelled before GameStart so two SpawnTillLose schedules never run
    /// at once. The pooler and touch manager are looked up again in the loaded scene.
    /// </summary>
    public void OnLevelWasLoaded()
    {
        if (!initTurn && this == instance)
        {
            if (SceneManager.GetActiveScene().buildIndex == 3)
            {
                myObjectPooler = FindObjectOfType<ObjectPooler>();
                myTouchManager = FindObjectOfType<TouchManager>(); 
                myObjectPooler.ClearList();
                CancelInvoke("SpawnTillLose");
                ClearVariables();
                GameStart();
            }
        }
    }

	private void GameStart()
	{
        try
        {
            // If this call throws NullReferenceException, the default card back is used instead.
            cardBackSprite = SALMethods.Instance.GetCardbackSprite();
        }
        catch(System.NullReferenceException)
        {
            cardBackSprite = defaultCardback;
        }
        GameObject firstCard = myObjectPooler.GetRandomCard(Vector2.zero);
        myTouchManager.activeCard = firstCard.GetComponent<CardBehaviour>();
        activeCardValueToSpawn = firstCard.GetComponent<CardBehaviour>().value;
        nowActiveCardValue = activeCardValueToSpawn; 
        canGo = true;
        queueNumberParameter = 0;
        activeQueueNumber = 0;
        // Chips stay off while the starting rows are built and are allowed only once
        // StartingCardPool has finished.
        canSpawnChip = false;
        // Queue numbers are reset first, so the seven starting rows get queue numbers 0 through 6.
        StartingCardPool();
        nextCardValueToSpawn = RandomizeNextValue(activeCardValueToSpawn);
        InvokeRepeating("SpawnTillLose",1f,1f);
        canSpawnMultiple = true;
        canSpawnChip = true;
        preventFromSpawnOnTop = 0.001f;
        myScoreText = FindObjectOfType<ScoreText>();
        score = 0; 
    }
    private void OnDestroy()
    {
        // Only the kept manager goes when quitting; a duplicate removing itself in Awake does not.
        if (instance == this)
        {
            applicationIsQuitting = true;
        }
    }
    private void SetChipInPosition(bool randomXPosition, int yPositionparameter, float zPostionParameter)
    {
        // Range 0–5; only 4 or 5 pass, so a chip is placed on about one row in three while
        // canSpawnChip is true. After that, chips stay off until WaitWithChips turns them back on.
        int randomChip = Random.Range(0, 6);
        if (randomChip > 3 && canSpawnChip)
        {
            if (!randomXPosition)
            {
                // Integer division runs before the offset: a row at yPosition 14 puts the chip at
                // y 7.3, with a z 0.1 below the row.
                myObjectPooler.GetChip(new Vector3(0, yPositionparameter / 2 + 0.3f, zPostionParameter - 0.1f), queueNumberParameter);
            }
            else
            {
                // In three-card rows the chip sits at x = -0.75 or 0.75, between an outer card and
                // the middle one; two-card rows use x = 0, between the cards at ±0.55.
                float randomXpos = GetRandomXPosition(-0.75f, 0.75f);
                myObjectPooler.GetChip(new Vector3(randomXpos, yPositionparameter / 2 + 0.3f, zPostionParameter - 0.1f), queueNumberParameter);
            }
            canSpawnChip = false;
        }
    }

    private float GetRandomXPosition(float x1, float x2)
    {
        int randomSide = Random.Range(0, 2); 
        if (randomSide > 0)
        {
            return x1; 
        }
        else
        {
            return x2; 
        }
    }

    private void StartingCardPool()
    {
        // i takes 2, 4, ..., 14, giving seven rows at y 1 through 7.
        for(int i=2; i<15 ; i+=2)
        {
            // Each row continues the chain from the value placed in the row before, since
            // SpawnTwoCard stores its cardValue in activeCardValueToSpawn.
            nextCardValueToSpawn = RandomizeNextValue(activeCardValueToSpawn);
            SpawnTwoCard(nextCardValueToSpawn, i, 0f, queueNumberParameter);
        }
    }

    public void CancelSpawning()
    {
        CancelInvoke("SpawnTillLose");
    }

    public void SpawnAgain()
    {
        // No initial delay, so a row appears as soon as play resumes.
        InvokeRepeating("SpawnTillLose", 0f, 1f);
    }
    private int RandomizeNextValue(int value)
    {
        // Range 0–6: any nonzero result (6 in 7) steps up by one, and 0 steps down.
        int randomDirection = Random.Range(0, 7);
        int newValue;
        if(randomDirection > 0)
        {
            newValue = value + 1;
            if(newValue == 3)
            {
                // bannedValue1 becomes the neighbour of value on the opposite side of the step,
                // wrapped within 2–14: stepping 2 up to 3 bans 14, stepping 5 up to 6 bans 4.
                bannedValue1 = 14; 
            }
            else
            {
               bannedValue1 = value - 1;
            }
        }
        else
        {
            newValue = value - 1;
            if(newValue == 13)
            {
                bannedValue1 = 2;
            }
            else
            {
                bannedValue1 = value + 1;
            }
        }
        // Values wrap around the 2–14 range: 14 stepping up becomes 2 with 13 banned, and 2
        // stepping down becomes 14 with 3 banned.
        if(newValue == 1)
        {
            newValue = 14;
            bannedValue1 = 3;
        }else
        if(newValue == 15)
        {
            newValue = 2;
            bannedValue1 = 13;
        }
        cardValueList.Add(newValue); 
        return newValue;
    }

    private void SpawnTwoCard(int cardValue ,int yPosition, float zPosition, int queueNumberParameter)
    {
        // randomSide 1 puts the chain card on the left (x -0.55), and 0 puts it on the right (x
        // 0.55).
        int randomSide = Random.Range(0, 2);
        bool cardbackRandom1 = CardbackRandom();
        // At most one of the two cards is face down, as the second is only rolled when the first
        // is face up.
        bool cardbackRandom2 = false;
        if (!cardbackRandom1)
        {
            cardbackRandom2 = CardbackRandom(); 
        }

        int randomValue;
        // Redraws until the distractor differs from both the chain value and bannedValue1; integer
        // Random.Range(2, 14) yields 2 through 13.
        do
        {
            randomValue = Random.Range(2, 14); 
        }while( randomValue == cardValue || randomValue==bannedValue1);
        SetChipInPosition(false, yPosition, zPosition);
        if (randomSide > 0)
        {
            myObjectPooler.GetCard(new Vector3(-0.55f,yPosition/2 , zPosition), cardValue , queueNumberParameter, 2, 1, cardbackRandom1);
            myObjectPooler.GetCard(new Vector3(0.55f, yPosition / 2, zPosition), randomValue, queueNumberParameter, 2, 2, cardbackRandom2);
        }
        else
        {
            myObjectPooler.GetCard(new Vector3(-0.55f, yPosition / 2, zPosition), randomValue, queueNumberParameter, 2, 1, cardbackRandom1);
            myObjectPooler.GetCard(new Vector3(0.55f, yPosition / 2, zPosition), cardValue, queueNumberParameter, 2, 2, cardbackRandom2);
        }
        activeCardValueToSpawn = cardValue;
        // The parameter shadows the field, so the field is advanced explicitly and the next row
        // gets the next queue number.
        this.queueNumberParameter++;        
    }

    private void SpawnThreeCard(int cardValue, int yPosition, float zPosition, int queueNumberParameter)
    {
        int randomSide = Random.Range(0, 3);
        bool cardbackRandom1 = CardbackRandom();
        bool cardbackRandom2 = false;
        bool cardbackRandom3 = false;
        // As with two cards, at most one card in the row is face down; here cardbackRandom1 always
        // travels with the chain card.
        if (!cardbackRandom1)
        {
            cardbackRandom2 = CardbackRandom();
            if(!cardbackRandom2)
            {
                cardbackRandom3 = CardbackRandom(); 
            }
        }

        int randomValue;
        int randomValue2; 
        // Both distractors are redrawn together until all three values in the row differ and
        // neither equals bannedValue1.
        do
        {
            randomValue = Random.Range(2,14);
            randomValue2 = Random.Range(2, 14);
        } while (randomValue == cardValue || randomValue2 == randomValue || randomValue2 == cardValue || randomValue == bannedValue1 || randomValue2==bannedValue1);
        SetChipInPosition(true, yPosition, zPosition);
        // randomSide 0 puts the chain card on the left, 1 on the right and 2 in the middle.
        if (randomSide == 0)
        {          
            myObjectPooler.GetCard(new Vector3(-1.0f, yPosition / 2, zPosition), cardValue, queueNumberParameter, 3, 1,cardbackRandom1);
            myObjectPooler.GetCard(new Vector3(0f, yPosition / 2, zPosition), randomValue, queueNumberParameter, 3, 2,cardbackRandom2);
            myObjectPooler.GetCard(new Vector3(1.0f, yPosition / 2, zPosition), randomValue2, queueNumberParameter, 3, 3,cardbackRandom3);
        }
        else if (randomSide == 1)
        {            
            myObjectPooler.GetCard(new Vector3(-1.0f, yPosition / 2, zPosition), randomValue, queueNumberParameter, 3, 1,cardbackRandom2);
            myObjectPooler.GetCard(new Vector3(0f, yPosition / 2, zPosition), randomValue2, queueNumberParameter, 3, 2,cardbackRandom3);
            myObjectPooler.GetCard(new Vector3(1.0f, yPosition / 2, zPosition), cardValue, queueNumberParameter, 3, 3,cardbackRandom1);
        }
        else
        {
            myObjectPooler.GetCard(new Vector3(-1.0f, yPosition / 2, zPosition), randomValue, queueNumberParameter, 3, 1,cardbackRandom2);
            myObjectPooler.GetCard(new Vector3(0f, yPosition / 2, zPosition), cardValue, queueNumberParameter, 3, 2,cardbackRandom1);
            myObjectPooler.GetCard(new Vector3(1.0f, yPosition / 2, zPosition), randomValue2, queueNumberParameter, 3, 3,cardbackRandom3);
        }
        activeCardValueToSpawn = cardValue;
        this.queueNumberParameter++;
    }

    private void SpawnTillLose()
    {
        preventFromSpawnOnTop += 0.001f;
        // During the first 2 seconds after a level load, only two-card rows are spawned.
        if (Time.timeSinceLevelLoad > 2f)
        {
            int randomStart = Random.Range(0, 2);
            // Starts a new 1.0–1.9 s timer on every tick after the first 2 seconds; each one that
            // finishes re-enables chips.
            StartCoroutine(WaitWithChips(10, 20));
            if (randomStart > 0 && canSpawnMultiple)
            {
                SpawnThreeCard(nextCardValueToSpawn, 14, preventFromSpawnOnTop, queueNumberParameter);
                canSpawnMultiple = false;
                // After a three-card row, three-card rows are blocked for 2.0–3.9 s, since
                // Random.Range(20, 40) yields 20–39 tenths.
                StartCoroutine(WaitWithMultipleCard(20, 40));
            }
            else
            {
                SpawnTwoCard(nextCardValueToSpawn, 14, preventFromSpawnOnTop, queueNumberParameter);
            }
        }
        else
        {
            SpawnTwoCard(nextCardValueToSpawn, 14, preventFromSpawnOnTop, queueNumberParameter);
        }
        // Computed from the value just placed, so the next tick continues the chain.
        nextCardValueToSpawn = RandomizeNextValue(activeCardValueToSpawn);
    }

    IEnumerator WaitWithMultipleCard(int minTenths, int maxTenths)
    {
        float randomSeconds = Random.Range(minTenths, maxTenths);
        randomSeconds = randomSeconds / 10f;
        yield return new WaitForSeconds(randomSeconds);
        canSpawnMultiple = true;
    }

    IEnumerator WaitWithChips(int minTenths, int maxTenths)
    {
        float randomSeconds = Random.Range(minTenths, maxTenths);
        randomSeconds = randomSeconds / 10f;
        yield return new WaitForSeconds(randomSeconds);
        canSpawnChip = true;
    }

    private void ClearVariables()
    {
        cardValueList.Clear();
        cardValueList = new List<int>();
        activeCardValueToSpawn = 0;
        nextCardValueToSpawn = 0;
        nowActiveCardValue = 0;
        queueNumberParameter=0;
        activeQueueNumber = 0;
        bannedValue1 = 0;
    }

    private bool CardbackRandom()
    {
        // Range 0–100 inclusive; values 86–100 mean face down, 15 chances in 101, about 15%.
        int randomValue = Random.Range(0, 101);
        

        if (randomValue > 85)
        {
            return true; 
        }
        else
        {
            return false; 
        }

    }

    public void AddScore(int scoreToAdd)
    {
        // Points are added one at a time, so an achievement is reported whenever the score reaches
        // 50, 100, 200 or 300.
        for (int i = 0; i < scoreToAdd; i++)
        {
        score++;
        switch (score)
        {
        case 50:
            Social.ReportProgress("ACHIEVEMENT_ID_50_POINTS", 100.0, (bool success) =>
            {
                //nothing happen only unlock achievment
            });
            break;
        case 100:
            Social.ReportProgress("ACHIEVEMENT_ID_100_POINTS", 100.0, (bool success) =>
            {
                //nothing happen only unlock achievment
            });
            break;
        case 200:
            Social.ReportProgress("ACHIEVEMENT_ID_200_POINTS", 100.0, (bool success) =>
            {
                //nothing happen only unlock achievment
            });
            break;
            case 300:
            Social.ReportProgress("ACHIEVEMENT_ID_300_POINTS", 100.0, (bool success) =>
            {
                //nothing happen only unlock achievment
            });
            break;
            default:
            break;
                
        }
        }
        // The score display is refreshed once per call, after all points are counted.
        myScoreText.ChangeScore(); 
    }

}
