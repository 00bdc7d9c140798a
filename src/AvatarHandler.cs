using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

namespace Bowser
{
    /// <summary>
    /// The avatars in the scene, one per actor.
    /// </summary>
    public class AvatarHandler : MonoBehaviour
    {
        public List<PlayerData> avatars = new List<PlayerData>();

        /// <summary>
        /// Null when no avatar has that actor number.
        /// </summary>
        public PlayerData TryGettingAvatar(int actorNumber)
        {
            foreach (var avatar in avatars)
            {
                if (avatar.actorNumber == actorNumber)
                    return avatar;
            }

            return null;
        }

        public PlayerData GetLocalAvatar()
        {
            return TryGettingAvatar(PhotonNetwork.LocalPlayer.ActorNumber);
        }
    }
}
