/*
 * Hides every cat at start; CatAttacks shows the cat at one index and schedules RestarCats, which
 * hides them all again two seconds later.
 */
using UnityEngine;

public class CatAttack : MonoBehaviour
{
    public GameObject[] cats;

    void Start()
    {
        for (int i = 0; i < cats.Length; i++)
            cats[i].SetActive(false);
    }

    public void CatAttacks(int id)
    {
        cats[id].SetActive(true);
        Invoke("RestarCats", 2f);
    }

    public void RestarCats()
    {
        for (int i = 0; i < cats.Length; i++)
            cats[i].SetActive(false);
    }
    void Update()
    {

    }
}
