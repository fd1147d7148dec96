// Stand-in for Unity's coroutine and yield types, written for this project; World runs them.
using System.Collections;

namespace UnityEngine {
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }


    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal readonly string MethodName;
        internal bool Done;
        internal object Waiting;
        internal float ResumeAt;
        internal int ResumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
            Owner = owner;
            Routine = routine;
            MethodName = methodName;
        }
    }
}
