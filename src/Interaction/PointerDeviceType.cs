namespace Bowser.Interaction
{
    public enum PointerDeviceType
    {
        Left,
        Right,
        /// <summary>
        /// A pointer on no hand.
        /// </summary>
        Other
    }
}
