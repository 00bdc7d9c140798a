/*
 * Runs the emote wheel example scene the way a frame loop would and checks what it does. Each test
 * calls Start first, which sends the wheel's Start message and returns its EmoteMenu. Frame then
 * sets both primary triggers in TELDEREX_DeviceState and sends Update, and Receive delivers a
 * spawn RPC as if it came from another actor. Results are read back from the particle pool, avatar
 * wrists, button state, material property blocks and the captured console log.
 */
using System;
using System.IO;
using Bowser;
using Bowser.EmoteWheel;
using Bowser.Interaction;
using Example;
using UnityEngine;
using Xunit;

// The stand-ins hold static state (device input, the room), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test drives a fresh example scene as the example does: frames, device input, pointer clicks
    /// and delivered RPCs.
    /// </summary>
    public class EmoteWheelTests : IDisposable
    {
        /// <summary>
        /// Shared, read-only pointers, one per device type, used for clicks and for pointer-blocker
        /// queries.
        /// </summary>
        static readonly PointerData leftPointer = new PointerData { pointerDeviceType = PointerDeviceType.Left };
        static readonly PointerData rightPointer = new PointerData { pointerDeviceType = PointerDeviceType.Right };
        static readonly PointerData otherPointer = new PointerData { pointerDeviceType = PointerDeviceType.Other };

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own scene and log.
        /// </summary>
        readonly ExampleScene scene = new ExampleScene();
        readonly StringWriter log = new StringWriter();
        /// <summary>
        /// Kept so Dispose can put the real console back after the test.
        /// </summary>
        readonly TextWriter console = Console.Out;

        public EmoteWheelTests()
        {
            // Captures console output so tests can look for the "Emote tracked" lines.
            Console.SetOut(log);
            // Each Update moves timers on by half a second. With a one-second cooldown, two frames
            // bring the timer to zero.
            Time.deltaTime = 0.5f;
        }

        public void Dispose()
        {
            Console.SetOut(console);
        }

        [Fact]
        public void TriggerOpensTheWheelOnItsWristTheOtherTriggerMovesItAndReleaseClosesIt()
        {
            var menu = Start();
            // The left trigger alone should open the wheel on actor 1's left wrist.
            Frame(true, false);
            Assert.Equal(Handedness.Left, menu.OpenInHand);
            Assert.Same(Wrist(1, Handedness.Left), scene.menuData.transform.parent);
            Assert.True(scene.menuData.pageRoot.activeSelf);
            // Switching to the right trigger alone moves the open wheel to the right wrist and
            // does not close it.
            Frame(false, true);
            Assert.Equal(Handedness.Right, menu.OpenInHand);
            Assert.Same(Wrist(1, Handedness.Right), scene.menuData.transform.parent);
            Frame(false, false);
            Assert.False(menu.IsOpen());
            Assert.False(scene.menuData.pageRoot.activeSelf);
        }

        [Fact]
        public void ClickHidesThePageGreysTheButtonsAndPlaysAtTheMenuWrist()
        {
            Start();
            Frame(true, false);
            // The wheel is on the left wrist, but the click comes from the right pointer.
            scene.menuData.emotes[1].selectableButton.Click(rightPointer);
            Assert.False(scene.menuData.pageRoot.activeSelf);
            Assert.All(scene.menuData.emotes, emote =>
            {
                Assert.False(emote.selectableButton.IsInteractable);
                Assert.Equal(1f, Greyscale(emote));
            });
            var effect = Playing();
            Assert.Equal("Fire effect", effect.name);
            // Left wrist (-0.3, 1, 0.3) plus the hand offset (0, 0.1, 0) and 0.2 along the hand axis
            // (0, 1, 1) blended halfway to flat: (0, 0.354, 0.854), which looks along (0, 0.383, 0.924).
            Near(new Vector3(-0.3f, 1.171f, 0.471f), effect.transform.position);
            Near(new Vector3(0, 0.383f, 0.924f), effect.transform.forward);
            // Stops the effect so that Playing returns null again; the second click then shows
            // whether a button clicked during the cooldown sends anything.
            effect.Stop();
            scene.menuData.emotes[0].selectableButton.Click(rightPointer);
            Assert.Null(Playing());
        }

        [Theory]
        [InlineData(1f, 3)]
        [InlineData(0f, 1)]
        public void ButtonsComeBackAfterTheCooldownEvenWhenTheTimerLandsOnZero(float coolDownTime, int frames)
        {
            scene.menuData.coolDownTime = coolDownTime;
            Start();
            var emote = scene.menuData.emotes[0];
            emote.selectableButton.Click(leftPointer);
            // With coolDownTime 1, two frames run here, so the timer reaches zero and the button
            // is still off. The third frame turns it back on. With coolDownTime 0, no frame runs
            // here and the one frame below turns it back on.
            for (var i = 1; i < frames; i++)
                Frame(false, false);
            Assert.False(emote.selectableButton.IsInteractable);
            Frame(false, false);
            Assert.True(emote.selectableButton.IsInteractable);
            Assert.Equal(0f, Greyscale(emote));
        }

        [Fact]
        public void RemoteEmotePlaysAtItsAvatarsWristAndIsTrackedOnlyWhereTheViewIsMine()
        {
            Start();
            Receive(2, TELDEREX_Device.RIGHT_HAND, Emote.EmoteType.Sad);
            // The effect plays at actor 2's right wrist, not at the local menu.
            Near(new Vector3(1.7f, 1.171f, 0.471f), Playing().transform.position);
            Assert.Contains("Emote tracked: Sad", log.ToString());
            Playing().Stop();
            // Once the view is not owned locally, the emote still plays but is no longer tracked.
            scene.photonView.IsMine = false;
            Receive(2, TELDEREX_Device.RIGHT_HAND, Emote.EmoteType.Fire);
            Assert.NotNull(Playing());
            Assert.DoesNotContain("Emote tracked: Fire", log.ToString());
        }

        [Fact]
        public void ARefusingSourceClosesTheWheelUntilEachOfItsAddsIsRemoved()
        {
            var menu = Start();
            var accessibility = scene.wheel.AccessibilityHandler;
            var source = new RefusingSource();
            // Opens the wheel first, so the refusing source has to close an open wheel.
            Frame(true, false);
            accessibility.AddSource(source);
            // Adding the same source twice counts twice, so it takes two removes before the wheel
            // can open again.
            accessibility.AddSource(source);
            Frame(true, false);
            Assert.False(menu.IsOpen());
            accessibility.RemoveSource(source);
            Frame(true, false);
            Assert.False(menu.IsOpen());
            accessibility.RemoveSource(source);
            Frame(true, false);
            Assert.True(menu.IsOpen());
        }

        [Fact]
        public void OnlyThePointerOfTheWristWearingTheOpenWheelIsInactive()
        {
            Start();
            var blocker = scene.wheel.PointerBlocker;
            // The second argument is not used by these checks and is left at its default. While
            // the wheel is closed, no pointer is blocked.
            Assert.True(blocker.IsPointerActive(leftPointer, default));
            Assert.True(blocker.IsPointerActive(rightPointer, default));
            Frame(true, false);
            Assert.False(blocker.IsPointerActive(leftPointer, default));
            Assert.True(blocker.IsPointerActive(rightPointer, default));
            // Pointers of type Other are never blocked, whichever wrist holds the wheel.
            Assert.True(blocker.IsPointerActive(otherPointer, default));
            Frame(false, true);
            Assert.True(blocker.IsPointerActive(leftPointer, default));
            Assert.False(blocker.IsPointerActive(rightPointer, default));
        }

        [Fact]
        public void TheOpenWheelBlocksTheWristMenuUntilDestroyedAfterWhichNoPressSends()
        {
            var menu = Start();
            Assert.False(scene.wheel.WristMenuBlockerHandler.IsWristMenuBlocked);
            Frame(true, false);
            Assert.True(scene.wheel.WristMenuBlockerHandler.IsWristMenuBlocked);
            Assert.True(menu.IsHandAttachmentVisible(Handedness.Left));
            // Sends OnDestroy by message, as teardown would. After it, the wrist menu is released
            // and neither a click nor a direct trigger sends anything.
            scene.wheel.SendMessage("OnDestroy");
            Assert.False(scene.wheel.WristMenuBlockerHandler.IsWristMenuBlocked);
            scene.menuData.emotes[0].selectableButton.Click(rightPointer);
            scene.menuData.emotes[0].TriggerEmoteButtonPressed(scene.localPlayer, TELDEREX_Device.RIGHT_HAND);
            Assert.Null(Playing());
            Assert.DoesNotContain("Emote tracked", log.ToString());
        }

        [Fact]
        public void TriggerEmoteButtonPressedSendsTheEmoteLikeAClick()
        {
            Start();
            var emote = scene.menuData.emotes[0];
            // Calling this directly takes the same send path as a click, so the cooldown also
            // starts.
            emote.TriggerEmoteButtonPressed(scene.localPlayer, TELDEREX_Device.LEFT_HAND);
            Assert.Equal("Sad effect", Playing().name);
            Near(new Vector3(0.3f, 1.229f, 0.471f), Playing().transform.position);
            Assert.False(emote.selectableButton.IsInteractable);
        }

        [Fact]
        public void BothTriggersPickTheRightHandOnAClosedWheelKeepAnOpenOneAndAHeldObjectClosesIt()
        {
            var menu = Start();
            // With both triggers down on a closed wheel, the right hand wins.
            Frame(true, true);
            Assert.Equal(Handedness.Right, menu.OpenInHand);
            Frame(false, false);
            Frame(true, false);
            // With both triggers down on an open wheel, it stays in the hand it is already in.
            Frame(true, true);
            Assert.Equal(Handedness.Left, menu.OpenInHand);
            // Gives the right hand a held object, after which the open wheel is expected to close.
            scene.localPlayer.rightHandHeldObject = new GameObject("Cup");
            Frame(true, false);
            Assert.False(menu.IsOpen());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ReleasingKeepsTheWheelOpenUnderHandTrackingOrForceOpen(bool handTracking)
        {
            // Under hand tracking, the left-hand painting flag acts as the trigger. Otherwise the
            // primary trigger is used, and forceOpen is what keeps the wheel open after release.
            var input = handTracking
                ? TELDEREX_Bool.TELDEREX_BOOL_LEFT_HAND_TRACKING_PAINTING
                : TELDEREX_Bool.TELDEREX_BOOL_IS_PRIMARY_TRIGGER_PRESSED;
            if (handTracking)
                TELDEREX_DeviceState.LatestControllerType = ControllerType.TELDEREX_CONTROLLER_HAND_TRACKING;
            scene.menuData.forceOpen = !handTracking;
            var menu = Start();
            TELDEREX_DeviceState.SetBool(TELDEREX_Device.LEFT_HAND, input, true);
            Frame();
            Assert.Equal(Handedness.Left, menu.OpenInHand);
            TELDEREX_DeviceState.SetBool(TELDEREX_Device.LEFT_HAND, input, false);
            Frame();
            Assert.True(menu.IsOpen());
        }

        [Fact]
        public void BlockedUnknownOrParticlelessEmotesShowNothingButYourOwnAlwaysShows()
        {
            // Fills both block lists before Start, so the scene reads them from the first frame.
            scene.blockManager.blockingLocalPlayer.Add("user-2");
            scene.blockManager.blockedByLocalPlayer.Add("user-1");
            Start();
            Receive(2, TELDEREX_Device.RIGHT_HAND, Emote.EmoteType.Sad);
            Receive(3, TELDEREX_Device.RIGHT_HAND, Emote.EmoteType.Sad);
            Receive(9, TELDEREX_Device.RIGHT_HAND, Emote.EmoteType.Sad);
            Receive(1, TELDEREX_Device.RIGHT_HAND, Emote.EmoteType.Love);
            // None of the four emotes before this line plays: two from actors with blocked
            // entries, one from actor 9, and one of type Love.
            Assert.Null(Playing());
            Receive(1, TELDEREX_Device.RIGHT_HAND, Emote.EmoteType.Sad);
            Assert.NotNull(Playing());
        }

        [Fact]
        public void ADeviceThatIsNoHandPlaysOnTheLeftWrist()
        {
            Start();
            // INVALID is neither hand, so the effect lands where the left-wrist click put it.
            Receive(1, TELDEREX_Device.INVALID, Emote.EmoteType.Sad);
            Near(new Vector3(-0.3f, 1.171f, 0.471f), Playing().transform.position);
        }

        EmoteMenu Start()
        {
            // Runs the wheel's Start lifecycle method. The EmoteMenu it returns is read only after
            // Start.
            scene.wheel.SendMessage("Start");
            return scene.wheel.EmoteMenu;
        }

        void Frame(bool left, bool right)
        {
            // Both triggers are set on every call, so passing false releases a hand held down in
            // an earlier frame.
            TELDEREX_DeviceState.SetBool(TELDEREX_Device.LEFT_HAND, TELDEREX_Bool.TELDEREX_BOOL_IS_PRIMARY_TRIGGER_PRESSED, left);
            TELDEREX_DeviceState.SetBool(TELDEREX_Device.RIGHT_HAND, TELDEREX_Bool.TELDEREX_BOOL_IS_PRIMARY_TRIGGER_PRESSED, right);
            Frame();
        }

        void Frame()
        {
            // Runs one frame. Time.deltaTime stays at the 0.5 set in the constructor.
            scene.wheel.SendMessage("Update");
        }

        void Receive(int actorNumber, TELDEREX_Device hand, Emote.EmoteType type)
        {
            // The device and emote type are passed as ints, in the same form the RPC sender
            // receives them.
            scene.spawnerData.rpcSender.BowserSpawnEmoteRPC(actorNumber, (int)hand, (int)type);
        }

        ParticleSystem Playing()
        {
            // Returns the first pool effect that is playing, or null if none is. This is why tests
            // stop an effect before checking for a later one.
            return scene.particlePool.effects.Find(effect => effect.isPlaying);
        }

        Transform Wrist(int actorNumber, Handedness hand)
        {
            // The per-hand container where the wheel and emote effects attach for that actor's
            // avatar.
            return scene.avatarHandler.TryGettingAvatar(actorNumber).GetHandReferences(hand).emoteMenuContainer;
        }

        static float Greyscale(Emote emote)
        {
            // Reads _Greyscale from the renderer's property block: 1 when the button is greyed, 0
            // once it is back.
            var block = new MaterialPropertyBlock();
            emote.emoteRenderer.GetPropertyBlock(block);
            return block.GetFloat(Shader.PropertyToID("_Greyscale"));
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            // Compares each axis to three decimal places, matching the rounding of the expected
            // vectors.
            Assert.Equal(expected.x, actual.x, 3);
            Assert.Equal(expected.y, actual.y, 3);
            Assert.Equal(expected.z, actual.z, 3);
        }

        /// <summary>
        /// A source that always reports the menu as inaccessible.
        /// </summary>
        class RefusingSource : IEmoteMenuAccessibilityDataSource
        {
            public bool IsEmoteMenuAccessible()
            {
                return false;
            }
        }
    }
}
