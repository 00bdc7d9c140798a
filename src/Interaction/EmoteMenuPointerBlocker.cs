using Bowser.EmoteWheel;

namespace Bowser.Interaction
{
    /// <summary>
    /// Keeps every pointer active except the one on the hand wearing the open menu, so the wrist
    /// hand cannot click its own buttons.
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
        /// Returns true when the pointer stays active; with the menu closed OpenInHand is Invalid,
        /// so both hands are active.
        /// </summary>
        public bool IsPointerActive(PointerData pointerData, PointerInteractionType interactionType)
        {
            bool pointerActive;
            switch (pointerData.pointerDeviceType)
            {
                case PointerDeviceType.Left:
                    pointerActive = emoteMenu.OpenInHand != Handedness.Left;
                    break;
                case PointerDeviceType.Right:
                    pointerActive = emoteMenu.OpenInHand != Handedness.Right;
                    break;
                // Devices other than the two hands are always active.
                default:
                    pointerActive = true;
                    break;
            }
            return pointerActive;
        }
    }
}
