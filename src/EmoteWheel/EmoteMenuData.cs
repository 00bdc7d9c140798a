/*
 * Holds the scene references, cooldown setting and runtime state that EmoteMenu reads and writes
 * on its own clone; the NonSerialized fields are runtime-only.
 */
using System;
using InspectorToolkit;
using UnityEngine;

namespace Bowser.EmoteWheel
{
    public class EmoteMenuData : MonoBehaviour
    {
        public enum EmoteMenuState
        {
            Closed,
            Open,
            EmoteSpawning
        }

        [Header("References")] public GameObject pageRoot;

        public Emote[] emotes;

        /// <summary>
        /// Seconds the buttons stay greyed after a press; 0 re-enables them on the next Tick.
        /// </summary>
        [Header("Settings")] public float coolDownTime = 0;

        [NonSerialized]
        public float timeSinceLastEmote;

        [NonSerialized]
        public bool forceOpen;

        [NonSerialized]
        public EmoteMenuState state;

        [NonSerialized]
        [ShowInInspector] public Handedness attachedToHand;
    }
}
