using UnityEngine;

public class Transition : MonoBehaviour {
    float counter=0;
    public float Delay;
    public MenuController MC;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        counter += Time.deltaTime;

        // Once past Delay this calls ChangeScene every frame until the scene unloads. Any key
        // skips the wait.
        if (counter >= Delay)
            MC.ChangeScene("Game");

		if(Input.anyKeyDown)
            MC.ChangeScene("Game");

	}
}
