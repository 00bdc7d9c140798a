/*
 * Combines any number of sources into the one accessibility flag that EmoteMenu checks every
 * frame. The menu is accessible only if every registered source agrees, and with no sources it is
 * accessible.
 */
using System.Collections.Generic;

namespace Bowser.EmoteWheel
{
    public interface IEmoteMenuAccessibilityHandler
    {
        bool IsEmoteMenuAccessible { get; }
        void AddSource(IEmoteMenuAccessibilityDataSource source);
        void RemoveSource(IEmoteMenuAccessibilityDataSource source);
    }

    public interface IEmoteMenuAccessibilityDataSource
    {
        bool IsEmoteMenuAccessible();
    }

    public class EmoteMenuAccessibilityHandler : IEmoteMenuAccessibilityHandler
    {
        readonly List<IEmoteMenuAccessibilityDataSource> sources = new List<IEmoteMenuAccessibilityDataSource>();

        public bool IsEmoteMenuAccessible
        {
            get
            {
                // Sources are asked in the order they were added, stopping at the first refusal.
                for (var i = 0; i < sources.Count; i++)
                {
                    if (!sources[i].IsEmoteMenuAccessible())
                        return false;
                }

                return true;
            }
        }

        public void AddSource(IEmoteMenuAccessibilityDataSource source)
        {
            sources.Add(source);
        }

        /// <summary>
        /// Removes only the first match, so a source added twice stays registered until it is
        /// removed twice.
        /// </summary>
        public void RemoveSource(IEmoteMenuAccessibilityDataSource source)
        {
            sources.Remove(source);
        }
    }
}
