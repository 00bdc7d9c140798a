/*
 * Converts the SDK's device to a hand and a hand to its opposite; any value other than the two
 * hands maps to Invalid.
 */
namespace Bowser
{
    public static class HandednessExtensions
    {
        /// <summary>
        /// Invalid for a device that is no hand.
        /// </summary>
        public static Handedness FromDevice(this TELDEREX_Device device)
        {
            switch (device)
            {
                case TELDEREX_Device.LEFT_HAND:
                    return Handedness.Left;
                case TELDEREX_Device.RIGHT_HAND:
                    return Handedness.Right;
                default:
                    return Handedness.Invalid;
            }
        }

        public static bool TryGetHandednessFromDevice(this TELDEREX_Device device, out Handedness handedness)
        {
            handedness = device.FromDevice();
            // Returns false, with Invalid in handedness, for INVALID or any other device that is
            // no hand.
            return handedness != Handedness.Invalid;
        }

        public static Handedness GetOppositeHand(this Handedness handedness)
        {
            switch (handedness)
            {
                case Handedness.Left:
                    return Handedness.Right;
                case Handedness.Right:
                    return Handedness.Left;
                // Invalid has no opposite and stays Invalid.
                default:
                    return Handedness.Invalid;
            }
        }
    }
}
