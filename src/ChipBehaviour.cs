/*
 * Controls a collectable chip that falls with the cards while its own go flag and
 * GameManager.canGo are both true. ChipActivation stops it, spawns a score popup at its position
 * and plays a random left or right exit animation with a sound. It then adds 10 points, and after
 * 0.667 s moves the chip to the origin and deactivates it.
 */
using UnityEngine;
using System.Collections;

public class ChipBehaviour : MonoBehaviour {
	
    public AudioSource myAudioSource; 
    public int myQueueNumber;

	private Animator myAnimator;
	private Transform myTransform;
	private bool go;
	private int random50;
    private ObjectPooler myObjectPooler;

    // Use this for initialization
    void Awake () {
        myAudioSource = GetComponent<AudioSource>();
		myAnimator=GetComponent<Animator>();
		myTransform=GetComponent<Transform>();
        myObjectPooler = FindObjectOfType<ObjectPooler>();
	}
	private void OnEnable()
	{
		myTransform.rotation=Quaternion.identity;		
		go=true;
		myAnimator.SetBool("chipGoLeft",false);
		myAnimator.SetBool("chipGoRight",false);
	}
	// Update is called once per frame
	void Update () {
		if(go && GameManager.Instance.canGo)
		{
			myTransform.Translate(Vector3.down*Time.deltaTime);
		}
	}

	public void ChipActivation()
	{
		go=false;
        myObjectPooler.GetChipScoreText(myTransform.position);
		// Random.Range(0, 2) yields 0 or 1, so each exit side is equally likely.
		random50=Random.Range(0,2);
		if(random50>0)
		{
			myAnimator.SetBool("chipGoRight",true);			
		}
		else 
		{
			myAnimator.SetBool("chipGoLeft",true);
		}
        myAudioSource.Play();
        StartCoroutine(WaitForChipAnimationEnds(0.667f));
        GameManager.Instance.AddScore(10);
	}
    IEnumerator WaitForChipAnimationEnds(float time)
    {
        yield return new WaitForSeconds(time);
        myTransform.position = Vector3.zero;
        gameObject.SetActive(false);
    }

}
