// Stand-in for Unity's yield instructions: YieldInstruction, WaitForSeconds, CustomYieldInstruction, Coroutine, AsyncOperation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _root;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal double _until;
        internal int _frame;
        internal bool _done;

        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Set when Engine swaps the scene; Unity's progress and allowSceneActivation are absent
        /// here.
        /// </summary>
        public bool isDone { get; internal set; }
    }
}
