/*
 * Polls Control Freak 2 input once per frame into per-player arrays that other scripts read by
 * player index. Awake sizes every array to the length of controllerAxis set in the inspector.
 * While a player's stopPlayer flag is set, Update writes zeroed axes and false buttons for that
 * player instead of live input.
 */
using UnityEngine;
using ControlFreak2;

public class GamePadSettings : MonoBehaviour
{

    public static GamePadSettings instance;

    public Vector2[] controllerAxis;

    public Vector2[] controllerAxisRaw;

    public bool[] button1, button2, button3, stopPlayer;

    // Use this for initialization
    void Awake()
    {
        instance = this;
        // The companion arrays take their length from controllerAxis, whose length comes from the
        // inspector.
        controllerAxisRaw = new Vector2[controllerAxis.Length];

        button1 = new bool[controllerAxis.Length];
        button2 = new bool[controllerAxis.Length];
        button3 = new bool[controllerAxis.Length];
        stopPlayer = new bool[controllerAxis.Length];
    }

    public void StopPlayer(int id)
    {
        stopPlayer[id] = true;
    }

    public void RestartPlayer(int id)
    {
        stopPlayer[id] = false;
    }

    public void StopPlayers()
    {
        for (int i = 0; i < stopPlayer.Length; i++)
        {
            stopPlayer[i] = true;
        }
    }

    public void RestartPlayers()
    {
        for (int i = 0; i < stopPlayer.Length; i++)
        {
            stopPlayer[i] = false;
        }
    }

    void Update()
    {
        for (int i = 0; i < controllerAxis.Length; i++)
        {
            if (!stopPlayer[i])
            {
                // Axis names join the player index and an axis number, so player 1 reads cfJ10 for
                // x and cfJ11 for y; the y value is negated.
                controllerAxis[i].x = CF2Input.GetAxis("cfJ" + i + "0");
                controllerAxis[i].y = -CF2Input.GetAxis("cfJ" + i + "1");
                controllerAxisRaw[i].x = CF2Input.GetAxisRaw("cfJ" + i + "0");
                controllerAxisRaw[i].y = -CF2Input.GetAxisRaw("cfJ" + i + "1");

                // The third axis counts as button2 only at a raw value of exactly 1.
                if (CF2Input.GetAxisRaw("cfJ" + i + "2") == 1)
                {
                    button2[i] = true;
                }
                else
                {
                    button2[i] = false;
                }
            }
            else
            {
                controllerAxis[i] = Vector2.zero;
                controllerAxisRaw[i] = Vector2.zero;
                button2[i] = false;
            }
        }

        if (!stopPlayer[0])
        {
            // button1 is true only on the frame the key is released, while button3 stays true as
            // long as the key is held; only players 0 and 1 get these two buttons.
            button1[0] = CF2Input.GetKeyUp(KeyCode.Joystick1Button1);
            button3[0] = CF2Input.GetKey(KeyCode.Joystick1Button2);
        }
        else
        {
            button1[0] = false;
            button3[0] = false;
        }


        if (!stopPlayer[1])
        {
            button1[1] = CF2Input.GetKeyUp(KeyCode.Joystick2Button1);
            button3[1] = CF2Input.GetKey(KeyCode.Joystick2Button2);
        }
        else
        {
            button1[1] = false;
            button3[1] = false;
        }
    }
}
