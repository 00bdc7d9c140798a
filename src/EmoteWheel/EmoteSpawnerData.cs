/*
 * Inspector data for EmoteSpawner: which particle effect each emote type plays, plus the offsets
 * and pitch blend used to place it at a hand.
 */
using System;
using UnityEngine;

namespace Bowser.EmoteWheel
{
    [Serializable]
    public struct EmoteParticle
    {
        public Emote.EmoteType type;
        public String particleEffect;
    }

    public class EmoteSpawnerData : MonoBehaviour
    {
        [Header("References")]
        public EmoteRPCSender rpcSender;
        /// <summary>
        /// Searched in order by type; any later entry for the same type is never used.
        /// </summary>
        public EmoteParticle[] emoteParticles;
        [Tooltip("Current world space offset so avoid using X/Z or fix to rotate offset before applying")]
        public Vector3 spawnHandOffset;
        public float spawnDirectionOffset;
        [Range(0.0f, 1.0f)]
        public float spawnRotationPitchContribution = 0.5f;
    }
}
