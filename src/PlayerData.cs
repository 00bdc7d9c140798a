using UnityEngine;

namespace Bowser
{
    /// <summary>
    /// Sits on an avatar; ties it to its actor and its hands.
    /// </summary>
    public class PlayerData : MonoBehaviour
    {
        public int actorNumber;
        public HandReferences leftHandReferences;
        public HandReferences rightHandReferences;

        public HandReferences GetHandReferences(Handedness hand)
        {
            return hand == Handedness.Left ? leftHandReferences : rightHandReferences;
        }
    }
}
