/*
 * Holds one emote button's type, its 3D selectable and sprite, and a callback that lets other code
 * press it as if it were clicked.
 */
using Bowser.Interaction;
using System;
using UnityEngine;

namespace Bowser.EmoteWheel
{
    public class Emote : MonoBehaviour
    {
        /// <summary>
        /// Sent over the network as its int value, so reordering these members changes which emote
        /// remote clients play.
        /// </summary>
        public enum EmoteType
        {
            Sad,
            Confused,
            Fire,
            Laugh,
            Love,
            Mad,
            Surprise,
            ThumbsUp,
            Cool,
            Smile,
        }

        public EmoteType type;

        public Selectable3D selectableButton;

        public SpriteRenderer emoteRenderer;

        public Action<LocalPlayer, TELDEREX_Device> onEmoteButtonPressed;

        public void TriggerEmoteButtonPressed(LocalPlayer localPlayer, TELDEREX_Device device)
        {
            onEmoteButtonPressed?.Invoke(localPlayer, device);
        }
    }
}
