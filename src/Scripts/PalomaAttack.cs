/*
 * Disables a machine for five seconds. Its tag is cleared, an attack object is shown and the held
 * resource's collider is switched off. The reset restores the Machines tag, re-enables both
 * colliders and hides the attack object.
 */
using UnityEngine;

public class PalomaAttack : MonoBehaviour
{
    Collider collider_;
    public GameObject palomaAttack;
    void Start()
    {
        collider_ = GetComponent<Collider>();
        palomaAttack.SetActive(false);
    }

    public void AttackPaloma()
    {
        gameObject.tag = "Untagged";
        palomaAttack.SetActive(true);
        if (GetComponent<Machine>().currentResource != null)
            GetComponent<Machine>().currentResource.gameObject.GetComponent<Collider>().enabled = false;
        Invoke("AttackPalomaReset", 5f);
    }

    void AttackPalomaReset()
    {
        gameObject.tag = "Machines";
        palomaAttack.SetActive(false);
        collider_.enabled = true;
        if (GetComponent<Machine>().currentResource != null)
            GetComponent<Machine>().currentResource.gameObject.GetComponent<Collider>().enabled = true;
    }
    void Update()
    {

    }
}
