/*
 * Builds, in memory, the objects the emote wheel needs and wires them together, but starts
 * nothing: Program sends the wheel its Start message afterwards. The constructor fills the room
 * and the avatar list in one loop. It then creates the menu page and its buttons, the spawner
 * object, the particle pool, the block list and the local player, and sets the wheel's reference
 * fields last. Button must run after pageRoot exists, because it parents each button under it.
 */
using Bowser;
using Bowser.Core;
using Bowser.EmoteWheel;
using Bowser.Interaction;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// What a Unity scene would hold for the wheel: three avatars and the room's players (actor 1 is
    /// local; the local player has blocked actor 3), the menu, the spawner, the particle pool and the
    /// wheel wired to them. Each new scene starts with no device input.
    /// </summary>
    public class ExampleScene
    {
        public readonly AvatarHandler avatarHandler;
        public readonly EmoteMenuData menuData;
        public readonly EmoteSpawnerData spawnerData;
        public readonly PhotonView photonView;
        public readonly BowserParticlePool particlePool;
        public readonly BlockManager blockManager;
        public readonly LocalPlayer localPlayer;
        public readonly EmoteWheelBehaviour wheel;

        public ExampleScene()
        {
            // Device state is static, so without this a trigger pressed in an earlier scene in the
            // same process would still read as held.
            TELDEREX_DeviceState.Reset();
            PhotonNetwork.CurrentRoom = new Room();
            avatarHandler = new GameObject("Avatars").AddComponent<AvatarHandler>();
            for (var actor = 1; actor <= 3; actor++)
            {
                PhotonNetwork.CurrentRoom.Players[actor] = new Player(actor, "user-" + actor);
                // Actors 1, 2 and 3 stand at x = 0, 2 and 4, each one two units further along x.
                avatarHandler.avatars.Add(Avatar(actor, new Vector3(2 * (actor - 1), 0, 0)));
            }

            // Set after the loop so that the player exists; GetLocalAvatar and PlayerManager read
            // it, which makes actor 1's avatar the local one.
            PhotonNetwork.LocalPlayer = PhotonNetwork.CurrentRoom.Players[1];

            menuData = new GameObject("Emote menu").AddComponent<EmoteMenuData>();
            menuData.pageRoot = new GameObject("Page");
            menuData.pageRoot.transform.SetParent(menuData.transform);
            menuData.coolDownTime = 1;
            // Love has no matching EmoteParticle below, which Program's step 7 uses to show an
            // emote with no effect.
            menuData.emotes = new[] { Button(Emote.EmoteType.Sad), Button(Emote.EmoteType.Fire), Button(Emote.EmoteType.Love) };

            var spawner = new GameObject("Emote spawner");
            // The view, the data and the RPC sender share one object: photonView is found with
            // GetComponent on the sender's own object, and RPC searches only that object's
            // components.
            photonView = spawner.AddComponent<PhotonView>();
            photonView.IsMine = true;
            spawnerData = spawner.AddComponent<EmoteSpawnerData>();
            spawnerData.rpcSender = spawner.AddComponent<EmoteRPCSender>();
            spawnerData.spawnHandOffset = new Vector3(0, 0.1f, 0);
            spawnerData.spawnDirectionOffset = 0.2f;
            spawnerData.emoteParticles = new[]
            {
                new EmoteParticle { type = Emote.EmoteType.Sad, particleEffect = "Sad effect" },
                new EmoteParticle { type = Emote.EmoteType.Fire, particleEffect = "Fire effect" }
            };

            particlePool = new GameObject("Particle pool").AddComponent<BowserParticlePool>();
            // One effect per particle entry, named after its effect string, since PlayEffectAt
            // finds effects by object name.
            foreach (var particle in spawnerData.emoteParticles)
                particlePool.effects.Add(new GameObject(particle.particleEffect).AddComponent<ParticleSystem>());

            blockManager = new GameObject("Block manager").AddComponent<BlockManager>();
            // Matches actor 3's UserId, user-3, set in the loop above.
            blockManager.blockedByLocalPlayer.Add("user-3");
            localPlayer = new GameObject("Local player").AddComponent<LocalPlayer>();

            wheel = new GameObject("Emote wheel").AddComponent<EmoteWheelBehaviour>();
            wheel.emoteMenuData = menuData;
            wheel.emoteSpawnerData = spawnerData;
            wheel.localPlayer = localPlayer;
            wheel.avatarHandler = avatarHandler;
            wheel.particlePool = particlePool;
            wheel.blockManager = blockManager;
        }

        Emote Button(Emote.EmoteType type)
        {
            var button = new GameObject(type + " button");
            button.transform.SetParent(menuData.pageRoot.transform);
            var emote = button.AddComponent<Emote>();
            emote.type = type;
            emote.selectableButton = button.AddComponent<Selectable3D>();
            emote.emoteRenderer = button.AddComponent<SpriteRenderer>();
            return emote;
        }

        /// <summary>
        /// The left hand points up and forward, the right one down and forward.
        /// </summary>
        static PlayerData Avatar(int actor, Vector3 position)
        {
            var avatar = new GameObject("Avatar " + actor).AddComponent<PlayerData>();
            avatar.actorNumber = actor;
            avatar.transform.position = position;
            // For actor 2 at (2, 0, 0), the left wrist lands at world (1.7, 1, 0.3) and the right
            // one at (2.3, 1.2, 0.3).
            avatar.leftHandReferences = Hand(avatar, "left", new Vector3(-0.3f, 1, 0.3f), new Vector3(0, 1, 1));
            avatar.rightHandReferences = Hand(avatar, "right", new Vector3(0.3f, 1.2f, 0.3f), new Vector3(0, -1, 1));
            return avatar;
        }

        static HandReferences Hand(PlayerData avatar, string side, Vector3 wristPosition, Vector3 pointing)
        {
            var wrist = new GameObject($"{avatar.name} {side} wrist").transform;
            wrist.SetParent(avatar.transform);
            wrist.localPosition = wristPosition;
            var handAxis = new GameObject($"{avatar.name} {side} hand axis").transform;
            handAxis.SetParent(wrist);
            // The axis sits on the wrist with no offset; for the left hand, LookRotation of (0, 1,
            // 1) turns its forward to about (0, 0.71, 0.71).
            handAxis.localRotation = Quaternion.LookRotation(pointing);
            return new HandReferences { emoteMenuContainer = wrist, handAxis = handAxis };
        }
    }
}
