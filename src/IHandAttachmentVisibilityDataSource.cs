/*
 * Takes a hand and returns a bool for that hand.
 */
namespace Bowser
{
    public interface IHandAttachmentVisibilityDataSource
    {
        bool IsHandAttachmentVisible(Handedness handedness);
    }
}
