using System.Collections.Generic;

namespace Bowser
{
    public interface IWristMenuBlocker
    {
        bool IsWristMenuBlocked();
    }

    /// <summary>
    /// The wrist menu is blocked while any blocker blocks it.
    /// </summary>
    public class WristMenuBlockerHandler
    {
        readonly List<IWristMenuBlocker> blockers = new List<IWristMenuBlocker>();

        public bool IsWristMenuBlocked
        {
            get { return blockers.Exists(blocker => blocker.IsWristMenuBlocked()); }
        }

        /// <summary>
        /// Remove takes out one entry at a time, so each Add needs its own Remove.
        /// </summary>
        public void AddBlocker(IWristMenuBlocker blocker)
        {
            blockers.Add(blocker);
        }

        public void RemoveBlocker(IWristMenuBlocker blocker)
        {
            blockers.Remove(blocker);
        }
    }
}
