/*
 * Controls one falling card. OnEnable resets it for reuse with a random tilt and shake speed.
 * Update moves it down while GameManager.canGo is true and otherwise swings it between that tilt
 * and its mirror. Once its myQueueNumber equals GameManager.activeQueueNumber, it passes itself to
 * TouchManager.ActivateButtons at most once per enable.
 */
using UnityEngine;

public class CardBehaviour : MonoBehaviour {

    public int value;
    public int activeCardAmount;
    public int myQueueNumber = 9999;
    public int sideControl;

    public Animator myAnimator;
    public Vector3 normalScale;
    public Sprite cardBack;
    public Sprite cardFront;
    public SpriteRenderer sp;

    public bool rotated;
    public Quaternion from;
    public Quaternion to;

    private Transform myTransform;
    private float randomAngle;
    private bool activated;

    private float t;
    private float speed; 

    private void Awake()
    {
        myTransform = GetComponent<Transform>();
        // Awake runs before OnEnable, so the front sprite is captured before OnEnable may swap in
        // the card back.
        cardFront = GetComponent<SpriteRenderer>().sprite;
        sp = GetComponent<SpriteRenderer>();
        sp.color = Color.white;
        normalScale = new Vector3(0.4f, 0.4f, 1f);
    }

    public void OnEnable()
    {
        ResetAnimator();
        // A card already marked rotated when enabled shows GameManager's shared card back;
        // RotateCard later puts the front back.
        if (rotated)
        {
            cardBack = GameManager.Instance.cardBackSprite; 
            sp.sprite = cardBack;
        }
        sp.color = Color.white;
        myTransform.localScale = normalScale;
        // An integer 0–99 divided by 10 gives a tilt of 0.0–9.9 degrees, e.g. 57 becomes 5.7, and
        // the sign is flipped half the time.
        randomAngle = Random.Range(0, 100);
        randomAngle = randomAngle / 10f;
        activated = false;
        gameObject.tag = "activecard";
        int randomSign = Random.Range(0, 2);
        if (randomSign > 0)
        {
            randomAngle = randomAngle * -1f;
        }
        myTransform.rotation = Quaternion.Euler(new Vector3(0, 0, randomAngle));
        t = 0;
        // An integer 2–5 divided by 10 gives 0.2–0.5; at 0.2, one half-swing of the PingPong takes
        // 5 seconds.
        speed = Random.Range(2,6);
        speed = speed / 10f;
        from = Quaternion.Euler(new Vector3(0, 0, randomAngle));
        // The inverse of the start tilt, so the shake swings from +angle to -angle.
        to = Quaternion.Inverse(myTransform.rotation);
    }
    
    void Update () {
		if(GameManager.Instance.canGo)
        {
            Move();
        }
        else
        {
            ShakeCard();
        }
	}

    private void ResetAnimator()
    {
        myAnimator = GetComponent<Animator>();
        myAnimator.SetBool("goDown", false);
        myAnimator.SetBool("goLeft", false); 
        myAnimator.SetBool("goRight", false);
    }

    private void Move()
    {
        // Falls one unit per second until it reaches y = -7.
        if (myTransform.position.y > -7f)
            myTransform.Translate(Vector3.down * Time.deltaTime);
        if(myQueueNumber == GameManager.Instance.activeQueueNumber && !activated)
        {
            TouchManager.Instance.ActivateButtons(activeCardAmount, this); 
            activated = true; 
        }
    }

    private void ShakeCard()
    {
        t = Mathf.PingPong(Time.time * speed, 1);
        myTransform.rotation = Quaternion.Slerp(from, to, t);
    }

    public void MoveToMiddle(float deltaX)
    {
      myTransform.Translate(new Vector2(deltaX, 0) );
    }

    public void RotateCard()
    {
        sp.sprite = cardFront;
        rotated = true; 
    }

    public void ChangeCardColor(Color exitColor)
    {
        // Each call moves the colour 70% of the remaining way toward exitColor.
        sp.color = Color.Lerp(sp.color, exitColor, 0.7f);
    }
}
