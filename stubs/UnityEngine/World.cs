// Stand-in for the Unity player loop: a simulated clock with a fixed frame, the messages Unity
// sends to scripts (Start, Update, OnApplicationQuit), coroutines, animation events, the
// end-of-frame destroy and the EventSystem's click. It is not Unity; see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class World
    {
        private const int FramesPerSecond = 30;
        public const float FrameTime = 1f / FramesPerSecond;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Animator.PendingEvent> animationEvents = new List<Animator.PendingEvent>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static long frameCount;

        /// <summary>Exceptions thrown by scripts; Unity logs them and the frame goes on.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>Destroys every object and forgets all pending work: a fresh world.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                if (!go.destroyed)
                {
                    go.DestroyNow();
                }
            }
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            animationEvents.Clear();
            errors.Clear();
            frameCount = 0;
        }

        /// <summary>One frame: Start, Update, coroutines, animation events, then destroys.</summary>
        public static void Frame()
        {
            // No Awake, OnEnable, FixedUpdate or LateUpdate is sent in this loop, though Unity
            // sends them to scripts.
            frameCount++;
            List<MonoBehaviour> behaviours = objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                if (Runs(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (Runs(behaviour) && behaviour.started)
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.owner.gameObject.activeInHierarchy || coroutine.owner.destroyed)
                {
                    coroutines.Remove(coroutine);
                }
                else if (coroutine.wakeFrame <= frameCount)
                {
                    coroutine.Step();
                }
            }
            foreach (Animator.PendingEvent e in animationEvents.Where(e => e.frame <= frameCount).ToList())
            {
                animationEvents.Remove(e);
                if (e.animator.gameObject.activeInHierarchy)
                {
                    // A method that no script on the object has is skipped silently, while Unity
                    // logs an error for an animation event without a receiver.
                    SendMessage(e.animator.gameObject, e.functionName);
                }
            }
            foreach (Object obj in pendingDestroy.ToList())
            {
                if (obj is GameObject go)
                {
                    if (!go.destroyed)
                    {
                        go.DestroyNow();
                    }
                }
                else if (obj is Component component)
                {
                    component.destroyed = true;
                    component.gameObject.components.Remove(component);
                }
            }
            pendingDestroy.Clear();
        }

        /// <summary>Runs frames until the given simulated seconds have passed.</summary>
        public static void Advance(float seconds)
        {
            long frames = (long)Math.Round(seconds * FramesPerSecond);
            for (long i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>What Unity does when the player quits.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour behaviour in objects.SelectMany(go => go.components).OfType<MonoBehaviour>().ToList())
            {
                Send(behaviour, "OnApplicationQuit");
            }
        }

        /// <summary>
        /// A tap as the EventSystem sends it: to the click handlers of the object, or of the nearest
        /// parent that has one; then the frame goes on.
        /// </summary>
        public static bool Click(GameObject target)
        {
            bool handled = false;
            for (Transform t = target.transform; t != null && !handled && target.activeInHierarchy; t = t.parent)
            {
                foreach (IPointerClickHandler handler in t.gameObject.components.OfType<IPointerClickHandler>().ToList())
                {
                    if (!(handler is Behaviour b) || b.enabled)
                    {
                        handled = true;
                        Run(() => handler.OnPointerClick(new PointerEventData()));
                    }
                }
            }
            Frame();
            return handled;
        }

        internal static long FrameAfter(double seconds)
        {
            return frameCount + Math.Max(1, (long)Math.Ceiling(seconds * FramesPerSecond - 1e-6));
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;
        }

        internal static void SendMessage(GameObject go, string method)
        {
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
            {
                Send(behaviour, method);
            }
        }

        private static void Send(MonoBehaviour behaviour, string method)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; t != null && info == null; t = t.BaseType)
                {
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, method)] = info;
            }
            if (info != null)
            {
                // A Start that returns IEnumerator is only called, so its body never runs; Unity
                // runs such a Start as a coroutine.
                Run(() => info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null));
            }
        }

        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                errors.Add(e);
                Console.Error.WriteLine(e);
            }
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal long wakeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            bool more = false;
            World.Run(() => more = routine.MoveNext());
            if (!more)
            {
                World.coroutines.Remove(this);
                return;
            }
            // A yielded nested coroutine, or any value other than WaitForSeconds, resumes on the
            // next frame, while Unity waits for a nested coroutine to finish.
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            wakeFrame = World.FrameAfter(wait == null ? 0 : wait.seconds);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
