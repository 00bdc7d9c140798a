/*
 * Builds the spawner, the menu and the pointer blocker in Start, in that order because the menu
 * takes the spawner's onEmoteSpawned and the blocker takes the menu, and ends them in reverse
 * order on destroy. Update only ticks the menu, so no Update may come before Start. The behaviour
 * is itself the callback target for both interfaces it implements, and its callbacks only log.
 */
using Bowser.Core;
using Bowser.Interaction;
using UnityEngine;

namespace Bowser.EmoteWheel
{
    /// <summary>
    /// The scene's entry point: builds the wheel from the scene references, ticks the menu each frame
    /// and ends it all on destroy. The game's feedback and analytics hang on the logged calls.
    /// </summary>
    public class EmoteWheelBehaviour : MonoBehaviour, IEmoteTriggerHandler, IEmoteSpawnerTracking
    {
        [Header("References")]
        public EmoteMenuData emoteMenuData;
        public EmoteSpawnerData emoteSpawnerData;
        public LocalPlayer localPlayer;
        public AvatarHandler avatarHandler;
        public BowserParticlePool particlePool;
        public BlockManager blockManager;

        /// <summary>
        /// Kept only so that OnDestroy can end it.
        /// </summary>
        EmoteSpawner emoteSpawner;

        public EmoteMenu EmoteMenu { get; private set; }

        public EmoteMenuPointerBlocker PointerBlocker { get; private set; }

        public WristMenuBlockerHandler WristMenuBlockerHandler { get; private set; }

        public EmoteMenuAccessibilityHandler AccessibilityHandler { get; private set; }

        void Start()
        {
            // One PlayerManager is shared by the spawner and the menu.
            var playerManager = new PlayerManager();
            WristMenuBlockerHandler = new WristMenuBlockerHandler();
            AccessibilityHandler = new EmoteMenuAccessibilityHandler();
            // The object stored is whatever Start returns.
            emoteSpawner = new EmoteSpawner(emoteSpawnerData, avatarHandler, particlePool, this, playerManager,
                blockManager, this, emoteSpawnerData.rpcSender).Start();
            EmoteMenu = new EmoteMenu(emoteMenuData, avatarHandler, playerManager, localPlayer, this,
                WristMenuBlockerHandler, AccessibilityHandler, emoteSpawner.onEmoteSpawned).Start();
            PointerBlocker = new EmoteMenuPointerBlocker(EmoteMenu).Start();
        }

        void Update()
        {
            EmoteMenu.Tick();
        }

        void OnDestroy()
        {
            PointerBlocker.End();
            EmoteMenu.End();
            emoteSpawner.End();
        }

        public void OnEmoteMenuAppear(Transform transform)
        {
            // Logs the name of the given transform's parent, not the transform's own name.
            Debug.Log($"Emote wheel appeared on {transform.parent.name}");
        }

        public void OnEmoteMenuHidden(Transform transform)
        {
            Debug.Log("Emote wheel hidden");
        }

        public void OnEmoteSpawned(Transform transform)
        {
            Debug.Log($"Emote spawned at {transform.name}");
        }

        public void OnEmoteDespawned(Transform transform)
        {
            Debug.Log($"Emote despawned at {transform.name}");
        }

        public void OnEmoteSpawned(int selectedEmote)
        {
            // A number with no EmoteType name prints as the number itself.
            Debug.Log($"Emote tracked: {(Emote.EmoteType)selectedEmote}");
        }
    }
}
