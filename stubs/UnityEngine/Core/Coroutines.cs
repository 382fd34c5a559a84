// Stand-in for Unity's coroutine scheduler (internal): runs each coroutine to its next yield and resumes it
// when what it yielded is over (next frame, seconds on the scaled or unscaled clock, end of frame, fixed step,
// another coroutine, an AsyncOperation, a CustomYieldInstruction; a plain IEnumerator runs nested at once).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal enum WaitKind
    {
        None,
        NextFrame,
        Seconds,
        EndOfFrame,
        FixedUpdate,
        Coroutine,
        Async,
        Custom,
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void Stop(Coroutine coroutine)
        {
            coroutine.finished = true;
            coroutine.wait = WaitKind.None;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in running)
            {
                if (ReferenceEquals(coroutine.owner, owner))
                {
                    Stop(coroutine);
                }
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine coroutine in running)
            {
                Stop(coroutine);
            }
            running.Clear();
        }

        // Resumes the coroutines waiting for this point of the frame whose wait is over.
        internal static void Resume(WaitKind phase)
        {
            foreach (Coroutine coroutine in running.ToArray())
            {
                if (!coroutine.finished && IsDue(coroutine, phase))
                {
                    Step(coroutine);
                }
            }
        }

        internal static void RemoveFinished()
        {
            running.RemoveAll(c => c.finished);
        }

        private static bool IsDue(Coroutine coroutine, WaitKind phase)
        {
            switch (coroutine.wait)
            {
                case WaitKind.NextFrame:
                    return phase == WaitKind.NextFrame && Time.s_FrameCount > coroutine.waitFrame;
                case WaitKind.Seconds:
                    return phase == WaitKind.NextFrame && Time.s_FrameCount > coroutine.waitFrame && Time.s_Time >= coroutine.waitUntil;
                case WaitKind.Async:
                    return phase == WaitKind.NextFrame && ((AsyncOperation)coroutine.waitTarget).isDone;
                case WaitKind.Custom:
                    if (phase != WaitKind.NextFrame)
                    {
                        return false;
                    }
                    try
                    {
                        return !((CustomYieldInstruction)coroutine.waitTarget).keepWaiting;
                    }
                    catch (Exception e)
                    {
                        Debug.LogExceptionInternal(e, coroutine.owner);
                        Stop(coroutine);
                        return false;
                    }
                case WaitKind.EndOfFrame:
                    return phase == WaitKind.EndOfFrame;
                case WaitKind.FixedUpdate:
                    return phase == WaitKind.FixedUpdate;
                default:
                    return false;
            }
        }

        private static void Step(Coroutine coroutine)
        {
            coroutine.wait = WaitKind.None;
            coroutine.waitTarget = null;
            while (!coroutine.finished)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogExceptionInternal(e, coroutine.owner);
                    Finish(coroutine);
                    return;
                }
                if (coroutine.finished)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0)
                    {
                        Finish(coroutine);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                switch (yielded)
                {
                    case null:
                        WaitFrame(coroutine);
                        return;
                    case WaitForSeconds seconds:
                        coroutine.wait = WaitKind.Seconds;
                        coroutine.waitFrame = Time.s_FrameCount;
                        coroutine.waitUntil = Time.s_Time + seconds.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        coroutine.wait = WaitKind.EndOfFrame;
                        return;
                    case WaitForFixedUpdate _:
                        coroutine.wait = WaitKind.FixedUpdate;
                        return;
                    case Coroutine other:
                        if (other.finished)
                        {
                            WaitFrame(coroutine);
                        }
                        else
                        {
                            coroutine.wait = WaitKind.Coroutine;
                            coroutine.waitTarget = other;
                            other.waiters.Add(coroutine);
                        }
                        return;
                    case AsyncOperation operation:
                        coroutine.wait = WaitKind.Async;
                        coroutine.waitTarget = operation;
                        return;
                    case CustomYieldInstruction custom:
                        coroutine.wait = WaitKind.Custom;
                        coroutine.waitTarget = custom;
                        return;
                    case IEnumerator nested:
                        coroutine.stack.Push(nested);
                        continue;
                    default:
                        WaitFrame(coroutine);
                        return;
                }
            }
        }

        private static void WaitFrame(Coroutine coroutine)
        {
            coroutine.wait = WaitKind.NextFrame;
            coroutine.waitFrame = Time.s_FrameCount;
        }

        // A finished coroutine resumes, at once, the coroutines that yielded it.
        private static void Finish(Coroutine coroutine)
        {
            coroutine.finished = true;
            coroutine.wait = WaitKind.None;
            foreach (Coroutine waiter in coroutine.waiters.ToArray())
            {
                if (!waiter.finished && waiter.wait == WaitKind.Coroutine && ReferenceEquals(waiter.waitTarget, coroutine))
                {
                    Step(waiter);
                }
            }
            coroutine.waiters.Clear();
        }
    }
}
