// Stand-in for ControlFreak2's CF2Input, written for this project: with no touch controls on screen the package
// reads Unity's Input, and so does this.
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        public static float GetAxis(string name) => Input.GetAxis(name);
        public static float GetAxisRaw(string name) => Input.GetAxisRaw(name);
        public static bool GetKey(KeyCode key) => Input.GetKey(key);
        public static bool GetKeyUp(KeyCode key) => Input.GetKeyUp(key);
    }
}
