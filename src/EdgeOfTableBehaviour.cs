/*
 * When a collider tagged activecard enters this trigger the round is lost: the lose menu opens,
 * the lose sound plays, falling stops and the timer halts.
 */
using UnityEngine;

public class EdgeOfTableBehaviour : MonoBehaviour {

    public ButtonBehaviour buttonbehaviourScript;
    public Timer timer; 
    public void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "activecard")
        {
            buttonbehaviourScript.ActivateLoseMenu();
            MusicManager.Instance.PlayLoseSound();
            GameManager.Instance.canGo = false;
            timer.StopTimeInLoseMenu();
        }
    }
}
