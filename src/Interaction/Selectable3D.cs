using System;
using UnityEngine;

namespace Bowser.Interaction
{
    /// <summary>
    /// A button that pointers click; the pointer system calls Click.
    /// </summary>
    public class Selectable3D : MonoBehaviour
    {
        public event Action<ClickEventArgs> OnClicked;

        public bool IsInteractable { get; set; } = true;

        public void Click(PointerData pointer)
        {
            if (IsInteractable)
                OnClicked?.Invoke(new ClickEventArgs { pointer = pointer });
        }

        /// <summary>
        /// Drops every click handler.
        /// </summary>
        public void Cleanup()
        {
            OnClicked = null;
        }
    }
}
