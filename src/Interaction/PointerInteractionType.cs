namespace Bowser.Interaction
{
    /// <summary>
    /// Its values belong to the pointer system, which is not in this repo.
    /// </summary>
    public enum PointerInteractionType
    { }
}
