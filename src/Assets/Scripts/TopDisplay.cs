/*
 * Shows the remaining match time as mm:ss while the game runs, and the GameManager's last message
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopDisplay : MonoBehaviour {

    private Text topDisplay;

	void Start () {
        topDisplay = GetComponent<Text>();
	}
	
	void Update () {
        if(GameManager.instance.GameRunning && !GameManager.instance.GameFinished)
        {
            // Two-digit padding: 2 minutes and 5 seconds displays as 02:05.
            topDisplay.text = string.Format("{0:00}:{1:00}", GameManager.instance.GetRemainingMinutes(), GameManager.instance.GetRemainingSeconds());
        }
        else
        {
            topDisplay.text = GameManager.instance.GetLastMSG();
        }
	}
}
