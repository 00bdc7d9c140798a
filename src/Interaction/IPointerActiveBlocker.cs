/*
 * Program asks this, per pointer, whether that pointer is active.
 */
namespace Bowser.Interaction
{
    public interface IPointerActiveBlocker
    {
        bool IsPointerActive(PointerData pointerData, PointerInteractionType interactionType);
    }
}
