/*
 * Plays a fixed script against the example scene: Main sets a half-second frame time, sends Start,
 * then alternates input changes, clicks and incoming RPCs with printouts. The static initializer
 * builds the scene before Main runs. Start must be sent before Frame or Print, because the wheel's
 * menu and blockers are created there. Print reports the wheel's state through the first button
 * only, and PrintEffects stops every effect it reports, so each call shows only what started since
 * the previous one.
 */
using System;
using Bowser;
using Bowser.EmoteWheel;
using Bowser.Interaction;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Does the engine's part: runs frames, sets the device's input, clicks with pointers and delivers
    /// RPCs from remote actors, and prints what the wheel did at each step.
    /// </summary>
    public static class Program
    {
        static readonly ExampleScene scene = new ExampleScene();
        static readonly PointerData leftPointer = new PointerData { pointerDeviceType = PointerDeviceType.Left };
        static readonly PointerData rightPointer = new PointerData { pointerDeviceType = PointerDeviceType.Right };
        static readonly int greyscale = Shader.PropertyToID("_Greyscale");

        public static void Main()
        {
            Time.deltaTime = 0.5f;
            scene.wheel.SendMessage("Start");
            var emotes = scene.menuData.emotes;

            Frame();
            Print("1. No input");

            // Triggers sets both hands on every call, so the next call with false releases a
            // trigger held here.
            Triggers(true, false);
            Frame();
            Print("2. Left trigger held");

            Triggers(false, true);
            Frame();
            Print("3. Only the right trigger held");

            // Click runs the handlers only while the button is interactable; emotes[0] is the Sad
            // button.
            emotes[0].selectableButton.Click(leftPointer);
            Print($"4. The left pointer clicks {emotes[0].type}");
            PrintEffects("4.");

            // Three frames of 0.5 s add up to 1.5 s, past the 1 s cooldown.
            Frame();
            Frame();
            Frame();
            Print($"5. Three frames of {Time.deltaTime}s past the {scene.menuData.coolDownTime}s cooldown");

            // Called directly, as an incoming RPC from actor 2 would be; actor 2 is not blocked
            // and Fire has an effect.
            scene.spawnerData.rpcSender.BowserSpawnEmoteRPC(2, (int)TELDEREX_Device.LEFT_HAND, (int)Emote.EmoteType.Fire);
            PrintEffects("6. Actor 2 sends Fire from its left hand:");

            // Actor 3's id, user-3, is in the local player's block list.
            scene.spawnerData.rpcSender.BowserSpawnEmoteRPC(3, (int)TELDEREX_Device.LEFT_HAND, (int)Emote.EmoteType.Fire);
            PrintEffects("7. Actor 3 (blocked) sends Fire:");
            scene.spawnerData.rpcSender.BowserSpawnEmoteRPC(2, (int)TELDEREX_Device.LEFT_HAND, (int)Emote.EmoteType.Love);
            PrintEffects("7. Actor 2 sends Love, which has no particle:");

            // A held object makes IsHandEmpty false for the left hand.
            scene.localPlayer.leftHandHeldObject = new GameObject("Cup");
            Frame();
            Print("8. The local player holds a cup in the left hand");

            // The click after this shows whether the handlers still run once the wheel has ended.
            scene.wheel.SendMessage("OnDestroy");
            emotes[1].selectableButton.Click(rightPointer);
            Print($"9. After OnDestroy the right pointer clicks {emotes[1].type}");
            PrintEffects("9.");
        }

        static void Frame()
        {
            scene.wheel.SendMessage("Update");
        }

        static void Triggers(bool left, bool right)
        {
            TELDEREX_DeviceState.SetBool(TELDEREX_Device.LEFT_HAND, TELDEREX_Bool.TELDEREX_BOOL_IS_PRIMARY_TRIGGER_PRESSED, left);
            TELDEREX_DeviceState.SetBool(TELDEREX_Device.RIGHT_HAND, TELDEREX_Bool.TELDEREX_BOOL_IS_PRIMARY_TRIGGER_PRESSED, right);
        }

        static void Print(string step)
        {
            var wheel = scene.wheel;
            var menu = wheel.EmoteMenu;
            var button = scene.menuData.emotes[0];
            var block = new MaterialPropertyBlock();
            // GetFloat returns 0 for a property that was never set on the renderer's block.
            button.emoteRenderer.GetPropertyBlock(block);
            // The pointer queries pass default, the enum's zero value, since
            // PointerInteractionType declares no members.
            Console.WriteLine($"{step}: wheel {(menu.IsOpen() ? "open on the " + menu.OpenInHand + " wrist" : "closed")}, " +
                $"page {(scene.menuData.pageRoot.activeSelf ? "shown" : "hidden")}, " +
                $"wrist menu {(wheel.WristMenuBlockerHandler.IsWristMenuBlocked ? "blocked" : "free")}, " +
                $"left pointer {(wheel.PointerBlocker.IsPointerActive(leftPointer, default) ? "active" : "inactive")}, " +
                $"right pointer {(wheel.PointerBlocker.IsPointerActive(rightPointer, default) ? "active" : "inactive")}, " +
                $"buttons {(button.selectableButton.IsInteractable ? "answer" : "don't answer")} " +
                $"with greyscale {block.GetFloat(greyscale)}");
        }

        /// <summary>
        /// Prints the effects that play, then stops them as the engine does when they have run.
        /// </summary>
        static void PrintEffects(string step)
        {
            var played = false;
            foreach (var effect in scene.particlePool.effects)
            {
                // Only effects still playing count; the Stop below keeps an effect from being
                // printed again by a later call.
                if (!effect.isPlaying)
                    continue;
                Console.WriteLine($"{step} {effect.name} plays at {effect.transform.position}, rotation {effect.transform.rotation}");
                effect.Stop();
                played = true;
            }

            if (!played)
                Console.WriteLine($"{step} no effect plays");
        }
    }
}
