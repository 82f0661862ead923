/*
 * Shows a timed commentary line with the portrait of the player it concerns. Commentary hides all
 * portraits, shows the one at the player index, builds the text from coments[id] and a character
 * name, and sets a deadline four seconds ahead. Update clears the portraits and the text once that
 * deadline passes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Commentator : MonoBehaviour
{
    public static Commentator instance;

    public GameObject[] comentator;

    public string[] coments;

    public Text texto;

    private bool hideComent;
    private float timer;

    void Start()
    {
        for (int i = 0; i < comentator.Length; i++)
        {
            comentator[i].SetActive(false);
        }
        texto.text = "";
        instance = this;
    }

    public void Commentary(int player, int id)
    {
        // Each call moves the deadline, so a new comment restarts the four seconds.
        timer = Time.time + 4f;
        hideComent = true;
        for (int i = 0; i < comentator.Length; i++)
        {
            comentator[i].SetActive(false);
        }
        comentator[player].SetActive(true);
        // Comment 5 puts the name after the text; every other id puts it first.
        if (id == 5)
        {
            if (player == 0)
                texto.text = coments[id] + " Belle";
            else
                texto.text = coments[id] + " Tamarys";
        }
        else
        {
            if(player == 0)
                texto.text = "Belle " + coments[id];
            else
                texto.text = "Tamarys " + coments[id];
        }
    }

    void Update()
    {
        if (hideComent)
            if (timer < Time.time)
            {
                for (int i = 0; i < comentator.Length; i++)
                {
                    comentator[i].SetActive(false);
                }
                texto.text = "";
                hideComent = false;
            }
    }
}
