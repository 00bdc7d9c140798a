using Photon.Pun;

namespace Bowser
{
    public interface IPlayerManager
    {
        int LocalPlayerActorNumber { get; }
        string GetPlayerId(int actorNumber);
    }

    /// <summary>
    /// Players of the current room, read from PhotonNetwork.
    /// </summary>
    public class PlayerManager : IPlayerManager
    {
        public int LocalPlayerActorNumber
        {
            get { return PhotonNetwork.LocalPlayer.ActorNumber; }
        }

        /// <summary>
        /// The room player's UserId, or null for an actor that is not in the room.
        /// </summary>
        public string GetPlayerId(int actorNumber)
        {
            return PhotonNetwork.CurrentRoom.Players.TryGetValue(actorNumber, out var player) ? player.UserId : null;
        }
    }
}
