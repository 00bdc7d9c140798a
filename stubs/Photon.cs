// Stand-in for Photon PUN and Realtime (the network library and the game's server), which are not
// rebuilt here. It behaves as Photon's offline mode: an RPC runs at once on this client.
using System;
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Realtime
{
    public class Player
    {
        public Player(int actorNumber, string userId)
        {
            ActorNumber = actorNumber;
            UserId = userId;
        }

        public int ActorNumber { get; }

        public string UserId { get; }
    }

    public class Room
    {
        /// <summary>
        /// By actor number; filled by the host's side as players join.
        /// </summary>
        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
    }
}

namespace Photon.Pun
{
    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    { }

    public enum RpcTarget
    {
        All
    }

    public static class PhotonNetwork
    {
        public static Player LocalPlayer { get; set; }

        public static Room CurrentRoom { get; set; }
    }

    public class PhotonView : MonoBehaviour
    {
        public bool IsMine { get; set; }

        /// <summary>
        /// Invokes the [PunRPC] method of that name on this view's GameObject at once.
        /// </summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            foreach (var component in gameObject.components)
            {
                var method = component.GetType().GetMethod(methodName);
                if (method != null && method.IsDefined(typeof(PunRPC), true))
                    method.Invoke(component, parameters);
            }
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return gameObject.GetComponent<PhotonView>(); }
        }
    }
}
