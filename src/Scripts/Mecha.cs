/*
 * Tracks one player's mecha repair. Each level requests three resources, held in request with a
 * parallel checks list and shown through requestedItems. RepairMe ticks off a matching slot, and
 * when all three are ticked it moves to the next level; reaching level 3 ends the match with this
 * player as the winner. A Cat resource instead rerolls an unfilled slot and triggers the CatAttack
 * on the same object. Each outcome is announced through Commentator.
 */
using System.Collections.Generic;
using UnityEngine;


public class Mecha : MonoBehaviour
{
    public int PlayerID, level;
    private SpriteRenderer sprite;
    public Sprite[] fasesMecha;
    public SpriteRenderer[] requestedItems;
    public bool FullyRestored { get; private set; }
    public List<ResourceType> request;
    List<bool> checks;

    void Start()
    {
        sprite = this.GetComponent<SpriteRenderer>();
        ResetMecha();
    }

    void Update()
    {

    }

    public bool RepairMe(ResourceType type)
    {
        if (!FullyRestored)
        {
            if (type != ResourceType.Cat)
            {
                for (int i = 0; i < request.Count; i++)
                {
                    // Only the first unfilled slot with that type is ticked, so a duplicate
                    // resource fails once its matching slots are filled.
                    if (request[i] == type && !checks[i])
                    {
                        checks[i] = true;
                        if (UpdateDisplay() == 3)
                        {
                            level++;
                            ResetMecha(level);
                        }
                        return true;
                    }
                }
            }
            else
            {
                if (CatIllness())
                {
                    // PlayerID - 1 turns the player number into a portrait index, so player 2 uses
                    // index 1.
                    Commentator.instance.Commentary(PlayerID-1, 5);
                    return true;
                }
            }
        }
        Commentator.instance.Commentary(PlayerID-1, 7);
        return false;
    }

    public bool CatIllness()
    {
        for (int i = 0; i < request.Count; i++)
        {
            if (!checks[i])
            {
                // The replacement comes from a random level 0 to 2, so it can be either a raw or
                // an upgraded item.
                request[i] = GameManager.instance.GetRandomType(Random.Range(0,3));
                requestedItems[i].sprite = GameManager.instance.GetUpgradeSprite(request[i]);

                GetComponent<CatAttack>().CatAttacks(i);
                return true;
            }
        }
        return false;
    }

    public int UpdateDisplay()
    {
        int c = 0;
        for (int i = 0; i < request.Count; i++)
        {
            if (checks[i])
            {
                c++;
                requestedItems[i].transform.localScale = Vector3.zero;
            }
            else
            {
                // Checked items shrink to zero scale, and open ones show at 0.41 scale.
                requestedItems[i].transform.localScale = Vector3.one * 0.41f;
            }
        }
        return c;
    }

    public void InitDisplay()
    {
        if (checks != null)
            checks.Clear();
        else
            checks = new List<bool>();

        for (int i = 0; i < request.Count; i++)
        {
            checks.Add(false);
            requestedItems[i].sprite = GameManager.instance.GetUpgradeSprite(request[i]);
        }
    }

    public void ResetMecha(int level=0)
    {
        if (request != null)
            request.Clear();
        else
            request = new List<ResourceType>();

        if (level>0)
        {
            UpdateMechaAspect(level - 1);
        }

        if (level < 3)
        {
            request = GameManager.instance.GetMechaRequest(level);
            InitDisplay();
            UpdateDisplay();
            if (level != 0)
                Commentator.instance.Commentary(PlayerID-1, 6);
        }
        else if (level == 3)
        {
            Commentator.instance.Commentary(PlayerID-1, 8);
            GameManager.instance.GameOver(PlayerID);
            Debug.Log("PlayerID " + PlayerID);
        }
    }

    void UpdateMechaAspect(int fase)
    {
        sprite.sprite = fasesMecha[fase];
    }

}
