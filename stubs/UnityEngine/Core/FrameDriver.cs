// Stand-in for the Unity engine: the frame driver that plays the engine's player loop for the host and tests. Not the real engine (see README.md).
using System;

namespace UnityEngine
{
    public static class FrameDriver
    {
        // Plug-in stand-ins advance here, each frame, between the coroutines and LateUpdate; the value is Time.deltaTime.
        public static event Action<float> Tick;

        // Raised at the end of Reset so plug-in stand-ins clear their state.
        public static event Action ResetDone;

        // One frame in Unity's order.
        public static void Step(float deltaTime = 1f / 30f)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            SceneManagement.SceneManager.Tick();
            Engine.RunStarts();
            Engine.RunMessage("FixedUpdate");
            Engine.RunMessage("Update");
            Coroutines.ResumeReady();
            Invokes.Run();
            RaiseTick();
            Engine.RunMessage("LateUpdate");
            Coroutines.ResumeEndOfFrame();
            Application.WriteScreenshot();
            Engine.RunDestroys();
            Input.EndFrame();
        }

        static void RaiseTick()
        {
            Action<float> tick = Tick;
            if (tick == null) return;
            foreach (Delegate d in tick.GetInvocationList())
            {
                try
                {
                    ((Action<float>)d)(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public static void Run(int frames, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        // Steps until done() holds (checked before each frame); false if maxFrames ran out first.
        public static bool RunUntil(Func<bool> done, int maxFrames, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Step(deltaTime);
            }
            return done();
        }

        // The app goes to the background (true) or comes back (false): OnApplicationPause on every active script.
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Engine.RunningBehaviours())
            {
                if (mb.m_Destroyed || !mb.isActiveAndEnabled || Engine.IsAsset(mb.m_GameObject)) continue;
                Engine.SendMessageTo(mb, "OnApplicationPause", paused);
            }
        }

        public static void Reset()
        {
            Engine.Reset();
            Coroutines.Reset();
            Invokes.Reset();
            Resources.Reset();
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Screen.Reset();
            Application.s_PendingScreenshot = null;
            Action done = ResetDone;
            if (done != null) done();
        }
    }
}
