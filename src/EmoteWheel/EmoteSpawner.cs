/*
 * Turns local emote selections into network messages, and incoming messages into particle effects.
 * A selection arrives through onEmoteSpawned, which the constructor routes to OnEmoteSpawned, and
 * the RPC sender sends it as ints. The sender then calls back SpawnEmote, which finds the actor's
 * avatar and skips players blocked in either direction, except the local avatar. It matches the
 * emote type to a particle entry and plays it at that player's opposite hand. Start must run
 * before any RPC arrives so the sender has this object as its listener.
 */
using System;
using Bowser.Core;
using Photon.Pun;
using UnityEngine;

namespace Bowser.EmoteWheel
{
    public interface IEmoteSpawnerRPCListener
    {
        void SpawnEmote(int actorNumber, TELDEREX_Device device, int selectedEmote);
    }

    public interface IEmoteSpawnerTracking
    {
        void OnEmoteSpawned(int selectedEmote);
    }

    public interface IEmoteTriggerHandler
    {
        void OnEmoteMenuHidden(Transform transform);
        void OnEmoteMenuAppear(Transform transform);
        void OnEmoteSpawned(Transform transform);
        void OnEmoteDespawned(Transform transform);
    }

    public class EmoteSpawner : ILogicLifecycle<EmoteSpawner>, IEmoteSpawnerRPCListener
    {
        readonly EmoteSpawnerData spawnData;

        readonly AvatarHandler avatarHandler;
        readonly BowserParticlePool particlePool;
        readonly IEmoteSpawnerTracking tracking;
        readonly IPlayerManager playerManager;
        readonly BlockManager blockManager;
        readonly IEmoteTriggerHandler triggerHandler;

        IEmoteRPCSender emoteRPCSender;

        /// <summary>
        /// Matches the callback signature EmoteMenu takes. The constructor subscribes
        /// OnEmoteSpawned to it and End removes that subscription.
        /// </summary>
        public Action<int, TELDEREX_Device, Emote> onEmoteSpawned;

        public EmoteSpawner(EmoteSpawnerData emoteSpawnerData,
            AvatarHandler avatarHandler,
            BowserParticlePool particlePool,
            IEmoteSpawnerTracking tracking,
            IPlayerManager playerManager,
            BlockManager blockManager,
            IEmoteTriggerHandler triggerHandler,
            IEmoteRPCSender emoteRPCSender)
        {
            spawnData = emoteSpawnerData;
            this.avatarHandler = avatarHandler;
            this.particlePool = particlePool;
            this.tracking = tracking;
            this.playerManager = playerManager;
            this.blockManager = blockManager;
            this.triggerHandler = triggerHandler;
            this.emoteRPCSender = emoteRPCSender;

            onEmoteSpawned += OnEmoteSpawned;
        }

        public EmoteSpawner Start()
        {
            emoteRPCSender.SetFeedbackListener(this);
            return this;
        }

        public void End()
        {
            onEmoteSpawned -= OnEmoteSpawned;
        }

        void OnEmoteSpawned(int actorNumber, TELDEREX_Device hand, Emote emote)
        {
            // The hand and the emote type go out as their int values.
            emoteRPCSender.OnEmoteButtonPressed(actorNumber, (int) hand, (int) emote.type);
        }

        public void SpawnEmote(int actorNumber, TELDEREX_Device device, int selectedEmote)
        {
            var player = avatarHandler.TryGettingAvatar(actorNumber);

            Handedness handedness;
            // A device that maps to no hand defaults to Right, so the effect then plays at the
            // left hand.
            if (!device.TryGetHandednessFromDevice(out handedness))
                handedness = Handedness.Right;

            // For clicks, the pressing hand is never the one wearing the menu, because
            // EmoteMenuPointerBlocker disables that hand's pointer. The opposite hand is therefore
            // the menu's wrist.
            var oppositeHandedness = handedness.GetOppositeHand();

            if (player != null)
            {
                // The local player's own emotes always play; for anyone else, a block in either
                // direction suppresses the effect.
                if (player == avatarHandler.GetLocalAvatar() || !HasPlayerBlockedOrBeenBlocked(actorNumber))
                {
                    // Only the first entry with a matching type is used; if nothing matches,
                    // nothing plays.
                    for (var i = 0; i < spawnData.emoteParticles.Length; i++)
                    {
                        if (selectedEmote == (int)spawnData.emoteParticles[i].type)
                        {
                            SpawnEmote(i, player, oppositeHandedness);
                            break;
                        }
                    }
                }
            }

            // Runs even when no effect played, for example for an unknown avatar or a blocked
            // player.
            if (emoteRPCSender.IsPhotonViewMine())
            {
                tracking.OnEmoteSpawned(selectedEmote);
            }
        }

        /// <summary>
        /// Plays the particle at the hand's emote container, aimed along the hand axis with its
        /// pitch partly flattened.
        /// </summary>
        void SpawnEmote(int emoteParticleIndex, PlayerData player, Handedness hand)
        {
            var particle = spawnData.emoteParticles[emoteParticleIndex];

            var emoteHandReferences = player.GetHandReferences(hand);
            var emoteTransform = emoteHandReferences.emoteMenuContainer;
            var forward = emoteHandReferences.handAxis.forward;
            var finalEmoteDirection = forward;

            // spawnRotationPitchContribution blends toward the level direction: 0 keeps the full
            // pitch and 1 removes it. Example: forward (0, 0.6, 0.8) has flat (0, 0, 1), and 0.5
            // gives (0, 0.3, 0.9), which normalizes to about (0, 0.32, 0.95). A near-vertical
            // forward, with horizontal length 0.01 or less, is kept unflattened because it cannot
            // be normalized reliably.
            var flatDirection = forward;
            flatDirection.y = 0.0f;
            if (flatDirection.sqrMagnitude > 0.0001f)
            {
                flatDirection.Normalize();
                finalEmoteDirection = Vector3.Lerp(forward, flatDirection, spawnData.spawnRotationPitchContribution);
            }

            var spawnRotation = Quaternion.LookRotation(finalEmoteDirection.normalized);
            var handOffset = spawnData.spawnHandOffset; //starting point of the spawner and offset from the origin for an emote type;
            // Uses the unnormalized blend, so in the example the distance along the direction is
            // about 0.95 times spawnDirectionOffset.
            var spawnPoint = emoteTransform.position + handOffset + (finalEmoteDirection * spawnData.spawnDirectionOffset);

            particlePool.PlayEffectAt(particle.particleEffect, spawnPoint, spawnRotation, true);
            // The trigger handler receives the container, not the spawned effect.
            triggerHandler.OnEmoteSpawned(emoteTransform);
        }

        /// <summary>
        /// Maps the actor number to a player id first, then returns true if either player has
        /// blocked the other.
        /// </summary>
        bool HasPlayerBlockedOrBeenBlocked(int actorNumber)
        {
            var otherPlayerId = playerManager.GetPlayerId(actorNumber);
            var otherPlayerHasBlockedMe = blockManager.IsLocalPlayerBlockedByPlayer(otherPlayerId);
            var localPlayerHasBlockedThem = blockManager.HasLocalPlayerBlockedPlayer(otherPlayerId);
            return otherPlayerHasBlockedMe || localPlayerHasBlockedThem;
        }
    }
}
