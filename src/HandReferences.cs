/*
 * Holds one hand's two transforms; in the example, a wrist and its child axis.
 */
using System;
using UnityEngine;

namespace Bowser
{
    [Serializable]
    public class HandReferences
    {
        public Transform emoteMenuContainer;
        public Transform handAxis;
    }
}
