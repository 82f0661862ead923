/*
 * Menu button handlers that load a scene by name and show or hide the credits and character
 * panels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    public GameObject creditos;
    public GameObject Characters;

    public void ChangeScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    public void ShowCredits(bool value)
    {
        creditos.SetActive(value);
    }

    public void ShowPJ()
    {
        Characters.SetActive(true);
    }
}
