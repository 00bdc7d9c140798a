/*
 * Which device a pointer belongs to; Program makes one per hand.
 */
namespace Bowser.Interaction
{
    public class PointerData
    {
        public PointerDeviceType pointerDeviceType;
    }
}
