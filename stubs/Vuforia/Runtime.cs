// Stands in for Vuforia's runtime start-up: configuration, platform players, SDK start and its started callbacks, renderer.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface IUnityPlayer { }
    public class NullUnityPlayer : IUnityPlayer { }
    public class AndroidUnityPlayer : IUnityPlayer { }
    public class IOSUnityPlayer : IUnityPlayer { }
    public class PlayModeUnityPlayer : IUnityPlayer { }
    public class WSAUnityPlayer : IUnityPlayer { }

    public static class VuforiaRuntimeUtilities
    {
        public static bool IsPlayMode() { return Application.isEditor; }
        // This player is never a Windows Store one.
        public static bool IsWSARuntime() { return false; }
    }

    public static class VuforiaUnity
    {
        // This stand-in has no initialisation parameters.
        public static void SetStandardInitializationParameters() { }
    }

    // The app's configuration asset: its one concrete subclass, made on first use; this app delays initialisation.
    public abstract class VuforiaAbstractConfiguration
    {
        public class GenericConfiguration { public bool DelayedInitialization = true; }

        static VuforiaAbstractConfiguration instance;
        public static VuforiaAbstractConfiguration Instance
        {
            get
            {
                if (instance == null)
                    instance = (VuforiaAbstractConfiguration)Activator.CreateInstance(VuforiaBehaviourComponentFactory.Concrete(typeof(VuforiaAbstractConfiguration)));
                return instance;
            }
        }

        public GenericConfiguration Vuforia { get; } = new GenericConfiguration();
    }

    public class VuforiaRuntime
    {
        public static readonly VuforiaRuntime Instance = new VuforiaRuntime();

        public IUnityPlayer Player { get; private set; }
        public bool HasInitialized { get; private set; }

        public void InitPlatform(IUnityPlayer player) { Player = player; }

        // Starts the SDK once: the object tracker is initialised and the started callbacks run.
        public void InitVuforia()
        {
            if (HasInitialized) return;
            HasInitialized = true;
            TrackerManager.Instance.InitTracker<ObjectTracker>();
            VuforiaARController.Instance.RaiseStarted();
        }
    }

    public class VuforiaARController
    {
        public static readonly VuforiaARController Instance = new VuforiaARController();
        readonly List<Action> started = new List<Action>();

        // A callback registered after the start runs at once.
        public void RegisterVuforiaStartedCallback(Action callback)
        {
            started.Add(callback);
            if (VuforiaRuntime.Instance.HasInitialized) callback();
        }

        internal void RaiseStarted()
        {
            foreach (Action a in started.ToArray()) a();
        }
    }

    public class VuforiaRenderer
    {
        public static readonly VuforiaRenderer Instance = new VuforiaRenderer();
        public bool IsPaused { get; private set; }
        public void Pause(bool pause) { IsPaused = pause; }
    }
}
