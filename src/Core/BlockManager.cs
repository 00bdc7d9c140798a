using System.Collections.Generic;
using UnityEngine;

namespace Bowser.Core
{
    /// <summary>
    /// Player ids blocked in either direction; the social service fills both lists.
    /// </summary>
    public class BlockManager : MonoBehaviour
    {
        public List<string> blockedByLocalPlayer = new List<string>();
        public List<string> blockingLocalPlayer = new List<string>();

        public bool HasLocalPlayerBlockedPlayer(string playerId)
        {
            return blockedByLocalPlayer.Contains(playerId);
        }

        public bool IsLocalPlayerBlockedByPlayer(string playerId)
        {
            return blockingLocalPlayer.Contains(playerId);
        }
    }
}
