/*
 * Holds a resource object's type, a progress value, a damaged flag and the machine it was placed
 * in; convertTo changes the type and resets progress to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class Resource : MonoBehaviour
{
    public ResourceType type = ResourceType.Void;
    public float CurrentProgress { get; private set; }
    public SpriteRenderer sprite; // arrastrar 
    public bool IsDamaged { get; private set; }

    /// <summary>
    /// Set by PlayerObjects when the resource is placed in a machine, and cleared when a player
    /// takes it back.
    /// </summary>
    public Machine machine = null; //para saber que valor tienen los cachivaches

    void Start()
    {
    }


    void Update()
    {

    }

    public void SetProgress(float dt)
    {
        CurrentProgress = dt;
    }

    public void Damage()
    {
        IsDamaged = true;
    }

    public void convertTo(ResourceType type)
    {
        this.type = type;
        SetProgress(0f);
    }
}
