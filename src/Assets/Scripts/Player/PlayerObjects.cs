/*
 * Lets a player pick up, carry and drop resource objects, using trigger contacts to learn what is
 * nearby and gamepad buttons to act. OnTriggerStay and OnTriggerExit record the nearby material,
 * machine, materials table or mecha and set zone accordingly. In Update, button1 grabs the
 * material through SetPosObject, which sets loading. While loading, the object follows pos and the
 * next button1 press drops it in a way chosen by zone. Each completed drop restores the scale and
 * local position cached in Start and clears loading, so Start must run before any pickup.
 */
using UnityEngine;

public class PlayerObjects : MonoBehaviour
{

    /// <summary>
    /// The material in reach while empty-handed, then the carried object while loading.
    /// </summary>
    public Transform objectLoad = null;
    public GameObject machineLoad = null;
    public GameObject materialsTable = null;
    public GameObject mecha = null;

    /// <summary>
    /// Original local position and scale, cached in Start and restored after every completed drop.
    /// </summary>
    Vector3 posIni, localScale;

    /// <summary>
    /// newScale supplies the scale and local position used while carrying; pos is the point the
    /// carried object is moved to every frame.
    /// </summary>
    public Transform newScale = null, pos = null;

    public bool loading = false;

    PlayerMovement player;

    /// <summary>
    /// Set by the last matching trigger contact and read by Update to choose what a drop does.
    /// </summary>
    public Zones zone = Zones.Void;

    /// <summary>
    /// triggerR remembers that button3 went down inside a machine trigger, so the interaction fires
    /// on release rather than on press.
    /// </summary>
    bool triggerR = false, button1 = false;



    // Use this for initialization
    void Start()
    {

        // The parent's PlayerMovement id indexes the per-player button arrays in GamePadSettings.
        player = transform.parent.gameObject.GetComponent<PlayerMovement>();

        localScale = transform.localScale;
        posIni = transform.localPosition; 

    }


    public void OnTriggerStay(Collider collider)
    {
        // Empty-handed, only materials and machines are tracked; while carrying, only drop targets
        // are, so objectLoad keeps pointing at the carried object.
        if (!loading)
        {
            if (collider.tag == "Materials")
            {

                // If several materials overlap, the last one reported in the frame wins.
                objectLoad = collider.gameObject.transform;

            }


            if (collider.tag == "Machines") {

             
                    machineLoad = collider.gameObject;
                    zone = Zones.Machines;

                    // Re-marked every frame while inside and cleared in OnTriggerExit.
                    collider.gameObject.GetComponent<Machine>().hasOperator = true;


                    // Press then release: with button3 held, the first frame sets triggerR and
                    // returns; the first later frame with it up calls Interact once and clears
                    // triggerR, so holding the button never repeats the interaction.
                    if(!triggerR)
                    {
                        if(GamePadSettings.instance.button3[player.id])
                        {
                            triggerR = true;
                            return;
                        }
                    }
                    else
                    {
                        if (!GamePadSettings.instance.button3[player.id])
                        {


                                collider.gameObject.GetComponent<Machine>().Interact();

                                // Machines that also carry a Martillar component get its hammering
                                // action on the same release.
                                if (collider.gameObject.GetComponent<Martillar>() != null)
                                    collider.gameObject.GetComponent<Martillar>().MartillarHierro();

                                triggerR = false;

                            
                        }
                    }
              
            }

        }
        else
        {
            if (collider.tag == "Machines")
            {
                machineLoad = collider.gameObject;
                zone = Zones.Machines;

            }

            if (collider.tag == "MaterialsTable")
            {
                materialsTable = collider.gameObject;
                zone = Zones.MaterialsTable;

            }

            if(collider.tag == "Mecha")
            {
                mecha = collider.gameObject;
                zone = Zones.Mecha;

            }

        }
    }

    /// <summary>
    /// Each tag clears its own reference and resets zone to Void.
    /// </summary>
    public void OnTriggerExit(Collider collider)
    {
        if (!loading)
        {


            if(collider.tag == "Materials")
            {

                objectLoad = null;

            }


            if (collider.tag == "Machines")
            {
                machineLoad = null;
                collider.gameObject.GetComponent<Machine>().hasOperator = false;
                zone = Zones.Void;
            }
            if (collider.tag == "Mecha")
            {
                mecha = null; 
                zone = Zones.Void;
                return;
            }
        }
        else
        {
            if (collider.tag == "Machines")
            {
                machineLoad = null;
                collider.gameObject.GetComponent<Machine>().hasOperator = false;
                zone = Zones.Void;

            }

            if (collider.tag == "MaterialsTable")
            {
                materialsTable = null;
                zone = Zones.Void;

            }

            if (collider.tag == "Mecha")
            {
                mecha = null;
                zone = Zones.Void;
            }
        }
    }


   /// <summary>
   /// Requires objectLoad, pos and newScale to be set. The collider is disabled so other players'
   /// Update drops their reference to this object, and parent is cleared to detach it from a
   /// materials table it may have been placed on.
   /// </summary>
   public void SetPosObject()
    {

        objectLoad.GetComponent<Collider>().enabled = false;

        objectLoad.position = pos.position;

        transform.localScale = newScale.localScale;
        transform.localPosition = newScale.localPosition;

        objectLoad.parent = null;

        loading = true;

    }

    // Update is called once per frame
    void Update()
    {
        if(!loading)
        {
            

            // A material whose collider was disabled has been picked up, so it is forgotten.
            if (objectLoad != null)
            {
                if (!objectLoad.GetComponent<Collider>().enabled)
                    objectLoad = null;
            }


            // A resource linked to a machine can only be taken once that machine's GetResource
            // reports something other than Void; taking it clears the link.
            if (GamePadSettings.instance.button1[player.id] && objectLoad != null)
            {
                if (objectLoad.GetComponent<Resource>().machine != null)
                {
                    if (objectLoad.GetComponent<Resource>().machine.GetResource() != ResourceType.Void)
                    {
                        objectLoad.GetComponent<Resource>().machine = null;
                        SetPosObject();

                    }
                }
                else
                {
                    SetPosObject();
                }

            }

        }
        else
        {


            if (objectLoad != null)
            {
                // Keeps the carried object at the hold point every frame.
                objectLoad.position = pos.position;

                if (GamePadSettings.instance.button1[player.id])
                {

                    // Dropping a carrot triggers commentary 1 regardless of where it lands.
                    if (objectLoad.GetComponent<Resource>().type == ResourceType.Carrot)
                        Commentator.instance.Commentary(player.id,1);

                    switch (zone)
                    {
                        case Zones.Void:

                            if (objectLoad != null)
                            {
                                // Dropped in place as a solid, non-trigger collider.
                                objectLoad.GetComponent<Collider>().enabled = true;
                                objectLoad.GetComponent<Collider>().isTrigger = false;

                                objectLoad = null;

                                transform.localScale = localScale;
                                transform.localPosition = posIni;
                                loading = false;
                            }

                            break;

                        case Zones.Machines:

                            Debug.Log("Objeto colocado");

                            // Any resource other than a dove is offered to the machine; if
                            // SetResource returns false nothing changes and the player keeps
                            // carrying it.
                            if (objectLoad.GetComponent<Resource>().type != ResourceType.Dove)//paloma
                            {

                                if (machineLoad.GetComponent<Machine>().SetResource(objectLoad.GetComponent<Resource>()))
                                {
                                    // The link lets a later pickup check the machine's state
                                    // before taking the resource back.
                                    objectLoad.GetComponent<Resource>().machine = machineLoad.GetComponent<Machine>();
                                    objectLoad.position = machineLoad.transform.position;
                                    objectLoad.GetComponent<Collider>().enabled = true;
                                    objectLoad = null;
                                    machineLoad = null;
                                    transform.localScale = localScale;
                                    transform.localPosition = posIni;
                                    loading = false;
                                    zone = Zones.Void;
                                }

                            }
                            else
                            {
                                // A dove is consumed instead: commentary 0 plays, the machine's
                                // PalomaAttack runs, and the object is destroyed. The machine must
                                // have a PalomaAttack component.
                                Commentator.instance.Commentary(player.id, 0);
                                machineLoad.GetComponent<PalomaAttack>().AttackPaloma();
                                Destroy(objectLoad.gameObject);
                                objectLoad = null;
                                transform.localScale = localScale;
                                transform.localPosition = posIni;
                                objectLoad = null;
                                zone = Zones.Void;
                                loading = false;


                            }

                            break;


                        case Zones.MaterialsTable:

                            objectLoad.GetComponent<Collider>().enabled = true;
                              // Re-enabled as a trigger and parented to the table, so it moves
                              // with the table.
                              objectLoad.GetComponent<Collider>().isTrigger = true; 

                            // This local pos hides the field of the same name inside this case; it
                            // only copies the object's position and aligns z with the table.
                            Vector3 pos = objectLoad.position;
                            pos.z = materialsTable.transform.position.z;

                            objectLoad.position = pos;

                            objectLoad.parent = materialsTable.transform;
                            transform.localScale = localScale;
                            transform.localPosition = posIni;

                            objectLoad = null;
                            zone = Zones.Void;

                            loading = false;

                            break;

                        case Zones.Mecha:

                            // The resource is consumed only when RepairMe accepts its type;
                            // otherwise it stays carried.
                            if(mecha.GetComponent<Mecha>().RepairMe(objectLoad.GetComponent<Resource>().type))
                            {
                                Destroy(objectLoad.gameObject);

                                objectLoad = null;
                                transform.localScale = localScale;
                                transform.localPosition = posIni;
                                objectLoad = null;
                                zone = Zones.Void;

                                loading = false;
                            }

                            break;
                    }
                }
            }
            else
            {
                // Reached when the carried reference is null, including a destroyed object, since
                // Unity's == null is true for it; pose and loading are reset so pickup works
                // again.
                zone = Zones.Void;
                transform.localScale = localScale;
                transform.localPosition = posIni;
                loading = false;
            }
        }
    }
}
