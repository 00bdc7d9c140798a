/*
 * Runs the local player's wrist-mounted emote wheel. Each Tick reads trigger or hand-tracking
 * input, attaches the menu to the chosen wrist, and shows or hides it. Button clicks and direct
 * presses both go through OnEmoteButtonPressed, which hides the page, forwards the selection to
 * the spawn callback and starts a cooldown. During the cooldown the buttons are greyed and
 * disabled. All state lives on a cloned EmoteMenuData and moves among Closed, Open and
 * EmoteSpawning through EnterState. Start must run before Tick so the buttons are wired, and End
 * unwires them and removes the wrist-menu blocker.
 */
using System;
using Bowser.Interaction;
using UnityEngine;

namespace Bowser.EmoteWheel
{
    using IEmoteMenu = ILogicLifecycle<EmoteMenu>;
    using ClickEventArgs = Interaction.ClickEventArgs;

    public class EmoteMenu : IEmoteMenu, IWristMenuBlocker, IHandAttachmentVisibilityDataSource
    {
        EmoteMenuData data;

        readonly LocalPlayer localPlayer;
        readonly IEmoteTriggerHandler triggerHandler;
        readonly MaterialPropertyBlock materialPropertyBlock;
        readonly WristMenuBlockerHandler wristMenuBlockerHandler;
        readonly IPlayerManager playerManager;

        TELDEREX_Device currentMenuHand;

        readonly Transform leftHandAttachmentPoint;
        readonly Transform rightHandAttachmentPoint;
        readonly EmoteMenuAccessibilityHandler accessibilityHandler;
        Transform menuAttachmentPoint;

        /// <summary>
        /// Filled in Start with the constructor's onEmoteSpawned, and invoked once for each pressed
        /// emote.
        /// </summary>
        Action<int, TELDEREX_Device, Emote> onEmoteSelected;

        Action<int, TELDEREX_Device, Emote> onEmoteSpawned;
        readonly Action onEmoteMenuOpened;

        /// <summary>
        /// Set to 1 to grey out emotes during the cooldown and to 0 to restore them.
        /// </summary>
        static readonly int Greyscale = Shader.PropertyToID("_Greyscale");

        /// <summary>
        /// Invalid unless the state is exactly Open, so during EmoteSpawning the pointer blocker
        /// treats both hands as active.
        /// </summary>
        public Handedness OpenInHand
        {
            get
            {
                if (data.state != EmoteMenuData.EmoteMenuState.Open)
                    return Handedness.Invalid;
                return data.attachedToHand;
            }
        }

        public EmoteMenu(
            EmoteMenuData emoteMenuData,
            AvatarHandler avatarHandler,
            IPlayerManager playerManager,
            LocalPlayer localPlayer,
            IEmoteTriggerHandler triggerHandler,
            WristMenuBlockerHandler wristMenuBlockerHandler,
            EmoteMenuAccessibilityHandler accessibilityHandler,
            Action<int, TELDEREX_Device, Emote> onEmoteSpawned,
            Action onEmoteMenuOpened = null)
        {
            // Instantiate clones the given component's GameObject, so this menu changes only its
            // own copy and never the source object.
            data = UnityEngine.Object.Instantiate(emoteMenuData);
            this.triggerHandler = triggerHandler;
            this.localPlayer = localPlayer;
            this.wristMenuBlockerHandler = wristMenuBlockerHandler;
            this.accessibilityHandler = accessibilityHandler;
            this.playerManager = playerManager;
            this.onEmoteSpawned = onEmoteSpawned;
            this.onEmoteMenuOpened = onEmoteMenuOpened;
            data.attachedToHand = Handedness.Invalid;

            // Both wrist containers are fetched once from the local avatar and reused by every
            // AttachToWrist call.
            leftHandAttachmentPoint = avatarHandler.GetLocalAvatar().leftHandReferences.emoteMenuContainer.transform;
            rightHandAttachmentPoint = avatarHandler.GetLocalAvatar().rightHandReferences.emoteMenuContainer.transform;

            materialPropertyBlock = new MaterialPropertyBlock();
        }

        /// <summary>
        /// Sets the state first, then toggles only pageRoot; the menu's own GameObject and its
        /// parent are handled by Show and Hide. Only Closed clears attachedToHand, while Open and
        /// EmoteSpawning keep it.
        /// </summary>
        void EnterState(EmoteMenuData.EmoteMenuState newState)
        {
            data.state = newState;
            switch (newState)
            {
                case EmoteMenuData.EmoteMenuState.Closed:
                    data.pageRoot.SetActive(false);
                    data.attachedToHand = Handedness.Invalid;
                    break;
                case EmoteMenuData.EmoteMenuState.Open:
                    data.pageRoot.SetActive(true);
                    break;
                case EmoteMenuData.EmoteMenuState.EmoteSpawning:
                    data.pageRoot.SetActive(false);
                    break;
            }
        }

        public EmoteMenu Start()
        {
            // Delegate combination copies the current callback, so changing the onEmoteSpawned
            // field later does not alter what onEmoteSelected calls.
            onEmoteSelected += onEmoteSpawned;
            // Closed hides pageRoot and resets attachedToHand before any input is read.
            EnterState(EmoteMenuData.EmoteMenuState.Closed);
            foreach (var emote in data.emotes)
            {
                emote.selectableButton.OnClicked += eventArgs =>
                {
                    // Any pointer that is not Left, including non-hand devices, counts as the
                    // right hand.
                    var device = eventArgs.pointer.pointerDeviceType == PointerDeviceType.Left
                        ? TELDEREX_Device.LEFT_HAND
                        : TELDEREX_Device.RIGHT_HAND;

                    var actorNumber = playerManager.LocalPlayerActorNumber;
                    OnEmoteButtonPressed(actorNumber, device, emote);
                };
                // A second route, for code that presses an emote directly. The LocalPlayer
                // argument is ignored and the actor number comes from playerManager.
                emote.onEmoteButtonPressed += (player, device) =>
                    OnEmoteButtonPressed(playerManager.LocalPlayerActorNumber, device, emote);
            }

            wristMenuBlockerHandler.AddBlocker(this);
            return this;
        }

        public void End()
        {
            foreach (var emote in data.emotes)
            {
                if (emote.selectableButton != null)
                {
                    emote.selectableButton.Cleanup();
                }

                // Clearing the delegate also drops the lambda added in Start, so this emote can no
                // longer reach the menu.
                emote.onEmoteButtonPressed = null;
            }

            wristMenuBlockerHandler.RemoveBlocker(this);
        }

        public void Tick()
        {
            // Counts down from zero too, so a timer that lands on exactly zero, or a zero cooldown,
            // still crosses below it and re-enables the buttons.
            if (data.timeSinceLastEmote >= 0)
            {
                data.timeSinceLastEmote -= Time.deltaTime;
                if (data.timeSinceLastEmote < 0)
                    EnableMenu(true);
            }

            // INVALID while open keeps the current placement. A valid device re-parents the menu
            // to that wrist, which may be a different one, and shows it if needed.
            var deviceControllingEmoteMenu = InputFromEmoteDevice();
            if (deviceControllingEmoteMenu == TELDEREX_Device.INVALID && IsOpen())
                return;

            if (deviceControllingEmoteMenu != TELDEREX_Device.INVALID)
            {
                // Runs on every frame that returns a device, snapping the menu back to the
                // container's pose each time.
                AttachToWrist(deviceControllingEmoteMenu.FromDevice());
                // After an emote the state is EmoteSpawning, so holding the trigger reopens the
                // page here on the next frame.
                if (!IsOpen())
                    Show();
            }
        }

        /// <summary>
        /// Returns the hand that should carry the menu this frame, or INVALID. It also updates
        /// currentMenuHand and may call Hide itself, so Tick only has to handle placement and
        /// showing.
        /// </summary>
        TELDEREX_Device InputFromEmoteDevice()
        {
            var toReturn = TELDEREX_Device.INVALID;

            var isControllingHandTracking = BowserXR.GetLatestControllerType() ==
                                            ControllerType.TELDEREX_CONTROLLER_HAND_TRACKING;
            var isLeftHandTrackingPainting = isControllingHandTracking && BowserXR.GetDeviceBool(TELDEREX_Device.LEFT_HAND,
                TELDEREX_Bool.TELDEREX_BOOL_LEFT_HAND_TRACKING_PAINTING);
            var isLeftPressed = !isControllingHandTracking && BowserXR.GetDeviceBool(TELDEREX_Device.LEFT_HAND,
                TELDEREX_Bool.TELDEREX_BOOL_IS_PRIMARY_TRIGGER_PRESSED);
            var isRightPressed = !isControllingHandTracking && BowserXR.GetDeviceBool(TELDEREX_Device.RIGHT_HAND,
                TELDEREX_Bool.TELDEREX_BOOL_IS_PRIMARY_TRIGGER_PRESSED);
            // True only for a pressed hand other than currentMenuHand; pressing the hand that
            // already holds the menu gives false.
            var leftStillPressed = isLeftPressed && currentMenuHand != TELDEREX_Device.LEFT_HAND;
            var rightStillPressed = isRightPressed && currentMenuHand != TELDEREX_Device.RIGHT_HAND;
            var bothHandsEmpty = localPlayer.IsHandEmpty(Handedness.Left) && localPlayer.IsHandEmpty(Handedness.Right);
            var emoteMenuAccessible = accessibilityHandler.IsEmoteMenuAccessible;
            // Holding anything in either hand, or any accessibility source refusing, closes the
            // menu and reports no device.
            if (!bothHandsEmpty || !emoteMenuAccessible)
            {
                if (IsOpen())
                    Hide();
                return toReturn;
            }

            // With physical controllers the open menu stays only while a trigger is held. Example:
            // the menu is on LEFT_HAND and only the right trigger is pressed, so rightStillPressed
            // is true and the menu moves to RIGHT_HAND. Releasing both triggers hides the menu.
            // Hand tracking or forceOpen skip this branch.
            if (IsOpen() && !isControllingHandTracking && !data.forceOpen)
            {
                if (isLeftPressed || isRightPressed)
                {
                    // Both triggers at once return INVALID, which Tick treats as leaving the open
                    // menu where it is.
                    if (isLeftPressed && isRightPressed)
                        return toReturn;

                    if (!leftStillPressed && !rightStillPressed)
                        return currentMenuHand;

                    if (leftStillPressed)
                        toReturn = TELDEREX_Device.LEFT_HAND;
                    else
                        toReturn = TELDEREX_Device.RIGHT_HAND;

                    currentMenuHand = toReturn;
                    return toReturn;
                }

                Hide();
                return toReturn;
            }

            // This branch covers a closed menu, hand tracking or forceOpen. Left painting or a
            // left trigger picks the left hand, and a right trigger overrides it. With no input,
            // INVALID is returned and currentMenuHand is left unchanged.
            if (isLeftHandTrackingPainting || isLeftPressed)
            {
                toReturn = TELDEREX_Device.LEFT_HAND;
                currentMenuHand = toReturn;
            }

            if (!isRightPressed)
                return toReturn;

            toReturn = TELDEREX_Device.RIGHT_HAND;
            currentMenuHand = toReturn;
            return toReturn;
        }

        /// <summary>
        /// Entering EmoteSpawning first hides pageRoot and makes IsOpen false before the listeners
        /// run; each press restarts the full cooldown.
        /// </summary>
        public void OnEmoteButtonPressed(int actorNumber, TELDEREX_Device hand, Emote emote)
        {
            EnterState(EmoteMenuData.EmoteMenuState.EmoteSpawning);
            onEmoteSelected?.Invoke(actorNumber, hand, emote);
            data.timeSinceLastEmote = data.coolDownTime;
            EnableMenu(false);
        }

        /// <summary>
        /// onEmoteMenuOpened runs before the GameObject is activated and before the state becomes
        /// Open.
        /// </summary>
        void Show()
        {
            onEmoteMenuOpened?.Invoke();
            data.gameObject.SetActive(true);
            triggerHandler.OnEmoteMenuAppear(data.transform);

            EnterState(EmoteMenuData.EmoteMenuState.Open);
        }

        /// <summary>
        /// Unparents the menu to the scene root rather than deactivating data.gameObject; only
        /// pageRoot is hidden, through EnterState.
        /// </summary>
        void Hide()
        {
            DetachFromWrist();
            data.attachedToHand = Handedness.Invalid;
            triggerHandler.OnEmoteMenuHidden(data.transform);

            EnterState(EmoteMenuData.EmoteMenuState.Closed);
        }

        void AttachToWrist(Handedness handedness)
        {
            switch (handedness)
            {
                case Handedness.Left:
                    menuAttachmentPoint = leftHandAttachmentPoint;
                    break;
                case Handedness.Right:
                    menuAttachmentPoint = rightHandAttachmentPoint;
                    break;
                default:
                    // Any handedness other than Left or Right ends here with an exception.
                    throw new NotSupportedException($"{nameof(AttachToWrist)} with handedness {handedness} is not supported");
            }

            data.attachedToHand = handedness;
            AttachToWrist(menuAttachmentPoint);
        }

        void AttachToWrist(Transform attachPoint)
        {
            var dataTransform = data.transform;
            dataTransform.SetParent(attachPoint);
            // A zero local position and identity rotation put the menu exactly on the wrist
            // container.
            dataTransform.localPosition = Vector3.zero;

            dataTransform.localRotation = Quaternion.identity;
        }

        void DetachFromWrist()
        {
            data.transform.SetParent(null);
        }

        public bool IsOpen()
        {
            return data.state == EmoteMenuData.EmoteMenuState.Open;
        }

        /// <summary>
        /// Buttons without a selectable are skipped for interactability but still greyed. A single
        /// property block is reused for every renderer; GetPropertyBlock refills it with that
        /// renderer's current overrides, so only the greyscale value changes.
        /// </summary>
        void EnableMenu(bool enabled)
        {
            foreach (var emote in data.emotes)
            {
                if (emote.selectableButton != null)
                {
                    emote.selectableButton.IsInteractable = enabled;
                }
            }

            foreach (var emote in data.emotes)
            {
                var emoteRenderer = emote.emoteRenderer;
                emoteRenderer.GetPropertyBlock(materialPropertyBlock);
                materialPropertyBlock.SetFloat(Greyscale, enabled ? 0 : 1);
                emoteRenderer.SetPropertyBlock(materialPropertyBlock);
            }
        }

        /// <summary>
        /// Follows IsOpen alone, so the menu does not block during EmoteSpawning.
        /// </summary>
        public bool IsWristMenuBlocked()
        {
            return IsOpen();
        }

        /// <summary>
        /// The handedness argument is ignored; both hands report the same answer.
        /// </summary>
        public bool IsHandAttachmentVisible(Handedness handedness)
        {
            return IsOpen();
        }
    }
}
