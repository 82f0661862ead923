/*
 * Pops a hammer to newSize and plays the next clip on each MartillarHierro call, advancing the
 * clip index and wrapping it to 0 when it reaches audios.Length - 1; Update shrinks the hammer
 * back toward zero scale at 4 units per second.
 */
using UnityEngine;

public class Martillar : MonoBehaviour
{
    public Transform martillo;
    public Vector3 newSize;
    public AudioSource sound;
    public AudioClip[] audios;
    public int id;

    void Start()
    {
        martillo.localScale = Vector3.zero;
    }

    public void MartillarHierro()
    {
        martillo.localScale = newSize;
        sound.clip = audios[id];
        sound.Play();
        id++;
        if (id >= audios.Length - 1)
            id = 0;
    }

    void Update()
    {
        martillo.localScale = Vector3.MoveTowards(martillo.localScale, Vector3.zero, 4*Time.deltaTime);
    }
}
