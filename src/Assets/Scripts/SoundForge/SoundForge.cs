/*
 * Starts its AudioSource at zero volume and fades it toward 0.6 while listenSound is set, and back
 * toward 0 otherwise.
 */
using UnityEngine;

public class SoundForge : MonoBehaviour {

    private AudioSource audioS;
    public bool listenSound;
    public bool soundEnabled = true;
	// Use this for initialization
	void Start () {
        audioS = GetComponent<AudioSource>();
        audioS.Play();
        audioS.volume = 0;
	}
    public void ListenSound(bool enable_)
    {
        listenSound = enable_;
        Debug.Log("listen sound");
    }
	// Update is called once per frame
	void Update () {
        if(audioS)
        {
            if (listenSound)
                audioS.volume = Mathf.MoveTowards(audioS.volume, 0.6f, 0.4f * Time.deltaTime);
            else
                audioS.volume = Mathf.MoveTowards(audioS.volume, 0f, 0.4f * Time.deltaTime);
        }


	}
}
