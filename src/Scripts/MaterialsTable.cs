/*
 * Runs a conveyor: every 2 seconds a random resource prefab spawns at pos1 as a child. Update
 * slides every child along its local x axis at Velocity and destroys it once its world x passes
 * pos2 in the direction of travel.
 */
using UnityEngine;

public class MaterialsTable : MonoBehaviour
{
    public Transform pos1;
    public Transform pos2;

    public GameObject[] resources;

    public float Velocity = 2f;
    public bool rigth = true;

    void Start()
    {
        foreach (Transform child in transform)
            Debug.Log(child.name);
        Invoke("CreateResources", 0);
    }

    void CreateResources()
    {
        GameObject tempMaterial = Instantiate(resources[UnityEngine.Random.Range(0, resources.Length)], pos1.position, pos1.rotation);
        tempMaterial.transform.parent = transform;
        // Each call reschedules itself, which keeps the spawn chain going.
        Invoke("CreateResources", 2);
    }
    
    void Update()
    {
        foreach (Transform child in transform)
        {
            if (rigth)
            {
                child.Translate(new Vector3(Velocity * Time.deltaTime, 0, 0));
                if (child.position.x > pos2.position.x)
                    Destroy(child.gameObject);
            }
            else
            {
                child.Translate(new Vector3(-Velocity * Time.deltaTime, 0, 0));
                if (child.position.x < pos2.position.x)
                    Destroy(child.gameObject);
            }
        }
    }
}
