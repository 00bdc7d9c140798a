/*
 * Sends a pressed emote as three ints through the base class's RPCToAll. On receipt it hands the
 * emote to the listener set with SetFeedbackListener, which EmoteSpawner registers in its Start.
 */
using Bowser.Core;
using Photon.Pun;

namespace Bowser.EmoteWheel
{
    public interface IEmoteRPCSender
    {
        void OnEmoteButtonPressed(int actorNumber, int hand, int selectedEmote);
        void SetFeedbackListener(IEmoteSpawnerRPCListener listener);
        bool IsPhotonViewMine();
    }

    public class EmoteRPCSender : BowserRPCSenderBase, IEmoteRPCSender
    {
        IEmoteSpawnerRPCListener emoteSpawnerRPCListener;

        public void SetFeedbackListener(IEmoteSpawnerRPCListener listener)
        {
            emoteSpawnerRPCListener = listener;
        }

        public bool IsPhotonViewMine()
        {
            return base.IsPhotonViewMine();
        }

        /// <summary>
        /// Photon invokes this on receiving clients; SetFeedbackListener must already have run, or
        /// the listener field is still null.
        /// </summary>
        [PunRPC]
        public void BowserSpawnEmoteRPC(int actorNumber, int hand, int selectedEmote)
        {
           // The hand travels as an int and is cast back to TELDEREX_Device here.
           emoteSpawnerRPCListener.SpawnEmote(actorNumber, (TELDEREX_Device)hand, selectedEmote);
        }

        public void OnEmoteButtonPressed(int actorNumber, int hand, int selectedEmote)
        {
            // The arguments are passed in the order BowserSpawnEmoteRPC declares its int
            // parameters.
            RPCToAll(BowserSpawnEmoteRPC, actorNumber, hand, selectedEmote);
        }
    }
}
