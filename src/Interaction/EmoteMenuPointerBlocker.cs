using Bowser.EmoteWheel;

namespace Bowser.Interaction
{
    /// <summary>
    /// Blocks any pointer that is not on the hand wearing the open menu, so the wrist hand cannot
    /// click its own buttons.
    /// </summary>
    public class EmoteMenuPointerBlocker : ILogicLifecycle<EmoteMenuPointerBlocker>, IPointerActiveBlocker
    {
        readonly EmoteMenu emoteMenu;

        bool isLeftHandHoldingGrabbable;
        bool isRightHandHoldingGrabbable;

        public EmoteMenuPointerBlocker(EmoteMenu emoteMenu)
        {
            this.emoteMenu = emoteMenu;
        }

        public EmoteMenuPointerBlocker Start()
        {
            return this;
        }

        public void End()
        { }

        /// <summary>
        /// Returns true when the pointer should be blocked; with the menu closed OpenInHand is
        /// Invalid, so both hands are blocked.
        /// </summary>
        public bool IsPointerActive(PointerData pointerData, PointerInteractionType interactionType)
        {
            bool handBlocked;
            switch (pointerData.pointerDeviceType)
            {
                case PointerDeviceType.Left:
                    handBlocked = emoteMenu.OpenInHand != Handedness.Left;
                    break;
                case PointerDeviceType.Right:
                    handBlocked = emoteMenu.OpenInHand != Handedness.Right;
                    break;
                // Devices other than the two hands are always blocked.
                default:
                    handBlocked = true;
                    break;
            }
            return handBlocked;
        }
    }
}
