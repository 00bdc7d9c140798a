using System.Collections.Generic;
using UnityEngine;

namespace Bowser.Core
{
    /// <summary>
    /// The scene's effect instances, found by their object's name.
    /// </summary>
    public class BowserParticlePool : MonoBehaviour
    {
        public List<ParticleSystem> effects = new List<ParticleSystem>();

        /// <summary>
        /// Takes an instance of that name that is not playing, else the first of that name; plays
        /// nothing for an unknown name.
        /// </summary>
        public void PlayEffectAt(string effectName, Vector3 position, Quaternion rotation, bool flag)
        {
            var effect = effects.Find(e => e.name == effectName && !e.isPlaying) ?? effects.Find(e => e.name == effectName);
            if (effect == null)
                return;

            effect.transform.position = position;
            effect.transform.rotation = rotation;
            effect.Play();
        }
    }
}
