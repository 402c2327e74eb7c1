// Stand-in for Unity's coroutine and yield instruction types.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Waited on (after Update, each frame) until keepWaiting is false.
    public abstract class CustomYieldInstruction
    {
        public virtual bool keepWaiting => false;
    }

    // Waited on (after Update, each frame) until isDone.
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone => true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal int frame;
        internal float until;
        internal bool done;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }
}
