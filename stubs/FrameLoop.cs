// Stand-in for the Unity player loop: a simulated frame loop that the host and the tests drive.
// Each frame: a pending scene load, Start, Update, then time moves on and coroutines, tweens and timers run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal float ResumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Stack.Push(routine);
        }

        // Runs until the next yield that waits; false once the routine has ended.
        internal bool Advance()
        {
            while (Stack.Count > 0)
            {
                var top = Stack.Peek();
                if (!top.MoveNext())
                {
                    Stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    Stack.Push(nested);
                    continue;
                }
                // Anything yielded other than a nested enumerator or a WaitForSeconds resumes on
                // the next frame, and that includes a Coroutine handle; Unity would wait for a
                // yielded Coroutine to finish.
                var wait = top.Current as WaitForSeconds;
                ResumeAt = FrameLoop.Time + (wait == null ? 0 : wait.Seconds);
                return true;
            }
            return false;
        }
    }

    public static class FrameLoop
    {
        /// <summary>Simulated seconds per frame.</summary>
        internal const float DeltaTime = 0.1f;

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();
        internal static readonly List<Func<bool>> Tweens = new List<Func<bool>>();
        private static bool tapped;

        internal static float Time { get; private set; }
        internal static bool MouseDown { get; private set; }
        internal static string PendingScene { get; set; }

        /// <summary>Exceptions thrown by the game's callbacks: logged and passed over, as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>A tap on the screen, seen by Input.GetMouseButtonDown(0) in the next frame.</summary>
        public static void Tap() { tapped = true; }

        internal static void After(float seconds, Action action)
        {
            timers.Add(new KeyValuePair<float, Action>(Time + seconds, action));
        }

        public static void Step()
        {
            if (PendingScene != null)
            {
                var scene = PendingScene;
                PendingScene = null;
                SceneManager.Load(scene);
            }

            foreach (var mb in Behaviours().Where(b => !b.started).ToList())
            {
                mb.started = true;
                Send(mb, "Start");
            }

            MouseDown = tapped;
            tapped = false;
            foreach (var mb in Behaviours().Where(b => b.started).ToList())
            {
                if (mb.gameObject.activeInHierarchy) Send(mb, "Update");
            }
            MouseDown = false;

            Time += DeltaTime;
            foreach (var co in coroutines.ToList())
            {
                if (!co.Owner || !co.Owner.gameObject.activeInHierarchy) coroutines.Remove(co);
                else if (co.ResumeAt <= Time && !Call(co.Advance)) coroutines.Remove(co);
            }
            foreach (var tween in Tweens.ToList())
            {
                if (tween()) Tweens.Remove(tween);
            }
            foreach (var timer in timers.Where(t => t.Key <= Time).ToList())
            {
                timers.Remove(timer);
                Call(timer.Value);
            }
        }

        /// <summary>Runs frames until no scene load, Start, coroutine, tween or timer is left.</summary>
        public static void Settle()
        {
            for (int i = 0; i < 10000 && (PendingScene != null || coroutines.Count > 0 || Tweens.Count > 0 || timers.Count > 0 || Behaviours().Any(b => !b.started)); i++)
                Step();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            if (Call(co.Advance)) coroutines.Add(co);
            return co;
        }

        // Awake and OnEnable of each behaviour of an object that has just become active.
        internal static void Activate(GameObject root)
        {
            foreach (var mb in GameObject.Walk(root, true).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
                if (mb.enabled) Send(mb, "OnEnable");
            }
        }

        // OnDisable of each enabled behaviour of an active object that is being destroyed.
        internal static void Deactivate(GameObject root)
        {
            foreach (var mb in GameObject.Walk(root, true).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList())
                Send(mb, "OnDisable");
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return GameObject.Roots.ToList().SelectMany(r => GameObject.Walk(r, true))
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled);
        }

        private static void Send(MonoBehaviour mb, string message)
        {
            for (var t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    Call(() => method.Invoke(mb, null));
                    return;
                }
            }
        }

        internal static void Call(Action action) { Call(() => { action(); return true; }); }

        internal static bool Call(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Exceptions.Add(e);
                Console.Error.WriteLine(e);
                return false;
            }
        }
    }
}
