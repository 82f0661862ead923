/*
 * Shows the game-over panel and lets the player reload the Game scene or return to Menu. SetWinner
 * gives slot id its win sprite and every other slot its lose sprite; SetDraw gives all slots the
 * lose sprite.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Results : MonoBehaviour {

    public Image[] players;
    public Sprite[] win;
    public Sprite[] loose;

    public GameObject GameOverScreen;//panel que mostrar


    public Sprite[] winPlayers;//sprites winnerducks
    public Image playersBackGround;


    void Start () {
        GameOverScreen.SetActive(false);
    }

    public void ReloadGame()
    {
        SceneManager.LoadScene("Game");
    }
    public void BackToMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    public void SetWinner(int id)
    {
        GameOverScreen.SetActive(true);
        // id is 0-based, matching players, win and loose; a draw uses winPlayers[2], so that array
        // needs at least three entries.
        playersBackGround.sprite = winPlayers[id];
        for (int i = 0; i < players.Length; i++)
        {
            if(i == id)
            players[i].sprite =  win[i];
            else
                players[i].sprite = loose[i];

        }
    }

    public void SetDraw()
    {
        playersBackGround.sprite = winPlayers[2];
        GameOverScreen.SetActive(true);
        for (int i = 0; i < players.Length; i++)
        {
                players[i].sprite = loose[i];

        }
    }

}
