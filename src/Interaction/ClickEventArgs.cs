/*
 * Carries the clicking pointer; Selectable3D.Click makes one per click.
 */
namespace Bowser.Interaction
{
    public class ClickEventArgs
    {
        public PointerData pointer;
    }
}
