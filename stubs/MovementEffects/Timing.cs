// Stand-in for the MovementEffects coroutine library (not served here): a small working replacement.
// Coroutines run to their first yield at once, then one step a frame in the engine stand-in's loop.
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public static class Timing
    {
        /// <summary>Yielded to wait until the next frame.</summary>
        public const float WaitForOneFrame = float.NegativeInfinity;

        public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine)
        {
            Engine.RunCoroutine(new Coroutine { routine = coroutine });
            return coroutine;
        }

        /// <summary>Ends the coroutine once the object is destroyed.</summary>
        public static IEnumerator<float> CancelWith(this IEnumerator<float> coroutine, GameObject gameObject)
        {
            while (gameObject != null && coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }
    }
}
