using System;
using Photon.Pun;

namespace Bowser.Core
{
    /// <summary>
    /// Base of the game's RPC senders; the method is sent by its name.
    /// </summary>
    public class BowserRPCSenderBase : MonoBehaviourPun
    {
        public bool IsPhotonViewMine()
        {
            return photonView.IsMine;
        }

        protected void RPCToAll<T1, T2, T3>(Action<T1, T2, T3> method, T1 arg1, T2 arg2, T3 arg3)
        {
            photonView.RPC(method.Method.Name, RpcTarget.All, arg1, arg2, arg3);
        }
    }
}
