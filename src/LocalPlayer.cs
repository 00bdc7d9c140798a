using UnityEngine;

namespace Bowser
{
    /// <summary>
    /// The local player's rig; the grab code sets what each hand holds.
    /// </summary>
    public class LocalPlayer : MonoBehaviour
    {
        public GameObject leftHandHeldObject;
        public GameObject rightHandHeldObject;

        public bool IsHandEmpty(Handedness hand)
        {
            return (hand == Handedness.Left ? leftHandHeldObject : rightHandHeldObject) == null;
        }
    }
}
