namespace Bowser
{
    /// <summary>
    /// A plain logic object that its owner starts once and ends when it goes away.
    /// </summary>
    public interface ILogicLifecycle<T>
    {
        T Start();
        void End();
    }
}
