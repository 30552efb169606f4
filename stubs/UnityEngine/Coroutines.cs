// Stand-in for UnityEngine's YieldInstruction, WaitForSeconds and Coroutine (run by EngineHost each frame).
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    // Resumes the coroutine once this many scaled seconds have passed.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal int Frame;
        internal double ResumeAt;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { Owner = owner; Routine = routine; }
    }
}
