/*
 * Moves a player's Rigidbody from the pad axes for its id and drives a detached animated figure.
 * Each frame the velocity is set directly from input and the body turns toward its motion. Unless
 * finishGame is set, the animator then gets a walk state or a facing-based idle state, plus the
 * facing vector.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public Rigidbody rb;
    public float velocity = 50, rootVelocity = 50;
    public Vector3 inputForce, inputForceRaw;
    Quaternion rootTemp;
    public int id;
    public Animator ani;
    private Transform playerPos;
    private Vector3 posTemp;
    public bool finishGame;
    public Vector3 targetForward;

    void Start()
    {
        // Once unparented, the figure no longer follows the body's rotation; Update copies only x
        // and z, keeping the figure's starting height.
        ani.gameObject.transform.parent = null;
        playerPos = ani.gameObject.transform;
        posTemp = ani.gameObject.transform.position;
    }

    void Update()
    {
        inputForceRaw.x = GamePadSettings.instance.controllerAxisRaw[id].x;
        inputForceRaw.z = GamePadSettings.instance.controllerAxisRaw[id].y;

        inputForce.x = GamePadSettings.instance.controllerAxis[id].x;
        inputForce.z = GamePadSettings.instance.controllerAxis[id].y;

        rb.velocity = inputForce * velocity;

        posTemp.x = transform.position.x;
        posTemp.z = transform.position.z;
        playerPos.position = posTemp;

        if (inputForceRaw.magnitude > 0.1f)
        {
            if (rb.velocity != Vector3.zero)
            {
                rootTemp = Quaternion.LookRotation(rb.velocity, Vector3.up);
            }

            // rootVelocity is a per-frame angle in degrees, not scaled by frame time.
            rb.transform.rotation = Quaternion.RotateTowards(rb.transform.rotation, rootTemp, rootVelocity);

            if (!finishGame)
                ani.SetInteger("state", 1);

            targetForward = rb.transform.rotation * Vector3.forward;
        }
        else
        {
            targetForward = rb.transform.rotation * Vector3.forward;
            if (!finishGame)
            {
                // Later checks win: facing x 0.6 and z 0.7 ends in state 2.
                if (targetForward.x > 0.5f)
                    ani.SetInteger("state", 3);
                if (targetForward.x < -0.5f)
                    ani.SetInteger("state", 4);
                if (targetForward.z > 0.5f)
                    ani.SetInteger("state", 2);
                if (targetForward.z < -0.5f)
                    ani.SetInteger("state", 0);
            }
        }

        if(!finishGame)
        {
            ani.SetFloat("Velocity X", targetForward.x);
            ani.SetFloat("Velocity Y", targetForward.z);
        }
    }
}
