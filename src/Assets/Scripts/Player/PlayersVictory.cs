/*
 * Runs the match start and end: Start freezes all players, and three seconds later Comenzar plays
 * a voice clip, hides the countdown numbers and restarts them. Victory or Draw sets each player's
 * animator state and, four seconds later, hands the outcome to Results.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayersVictory : MonoBehaviour {

    public PlayerMovement[] players;
    public Results results;

    private AudioSource audioS;
    public AudioSource musicBackGround;

    int id_;

    public GameObject numeros;

    GamePadSettings joy;

    public AudioSource onichan;


    void Start () {
        audioS = GetComponent<AudioSource>();
        joy = GetComponent<GamePadSettings>();
        joy.StopPlayers();


        Invoke("Comenzar", 3);

    }

    void Comenzar()
    {
        onichan.Play();
        numeros.SetActive(false);
        joy.RestartPlayers();
    }

    public void Victory(int id) //solo se llama si algun jugador ha muerto
    {
        musicBackGround.Stop();
        audioS.Play();
        Debug.Log("victory " + id);

        // Converts the 1-based id to an array index: Victory(2) makes players[1] play state 5 and
        // every other player state 6.
        id--;
        for (int i = 0; i < players.Length; i++)
        {

            if (id == i) //cual ha ganado
            {
                players[i].ani.SetInteger("state", 5); //anim victory
            }
            else
            {
                players[i].ani.SetInteger("state", 6); //anim lost
            }
            players[i].finishGame = true;
        }


        // Stored because Invoke cannot pass arguments to ShowVictory.
        id_ = id;

        Invoke("ShowVictory",4f);

    }

    void ShowVictory()
    {
        results.SetWinner(id_);
    }

    void ShowDraw()
    {
        results.SetDraw();
    }



    public void Draw()
    {
        Debug.Log("Draw ");
        for (int i = 0; i < players.Length; i++)
        {
            players[i].ani.SetInteger("state", 6);
            // In a draw the PlayerMovement components are disabled instead of setting finishGame.
            players[i].enabled = false;
        }

        Invoke("ShowDraw", 4f);

    }


    // Update is called once per frame
    void Update () {



    }
}
