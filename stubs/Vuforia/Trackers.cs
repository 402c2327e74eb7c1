// Stands in for Vuforia's tracker manager, object/device trackers and data sets (read from StreamingAssets/QCAR/<name>.xml).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace Vuforia
{
    public abstract class Tracker
    {
        public bool IsActive { get; private set; }
        public virtual bool Start() { IsActive = true; return true; }
        public void Stop() { IsActive = false; }
    }

    public class DeviceTracker : Tracker { }

    public class ObjectTracker : Tracker
    {
        internal readonly List<DataSet> ActiveDataSets = new List<DataSet>();

        public DataSet CreateDataSet() { return new DataSet(); }

        // Like the real tracker, data sets change only while it is stopped.
        public bool ActivateDataSet(DataSet dataSet)
        {
            if (IsActive || dataSet == null || !dataSet.Loaded) return false;
            if (!ActiveDataSets.Contains(dataSet)) ActiveDataSets.Add(dataSet);
            return true;
        }

        // Drops the poses kept by extended tracking: extended-tracked targets become lost.
        public void ResetExtendedTracking()
        {
            foreach (TrackableBehaviour tb in TrackableBehaviour.All)
                if (tb.CurrentStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) tb.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
        }
    }

    // File format: <DataSet><ImageTarget name="..."/>...</DataSet>; Load adds an image target behaviour for each target
    // to a new GameObject "New Game Object" through BehaviourComponentFactory.Instance.
    public class DataSet
    {
        internal bool Loaded;

        public bool Load(string name)
        {
            string path = Path.Combine(Application.streamingAssetsPath, "QCAR", name + ".xml");
            if (!File.Exists(path))
            {
                Debug.LogWarning("Vuforia: no data set " + path);
                return false;
            }
            foreach (XElement target in XDocument.Load(path).Descendants("ImageTarget"))
            {
                ImageTargetAbstractBehaviour tb = BehaviourComponentFactory.Instance.AddImageTargetBehaviour(new GameObject("New Game Object"));
                if (tb != null) tb.TrackableName = (string)target.Attribute("name");
            }
            Loaded = true;
            return true;
        }
    }

    public class TrackerManager
    {
        public static readonly TrackerManager Instance = new TrackerManager();
        readonly Dictionary<Type, Tracker> trackers = new Dictionary<Type, Tracker>();
        readonly StateManager stateManager = new StateManager();

        public T InitTracker<T>() where T : Tracker, new()
        {
            if (!trackers.ContainsKey(typeof(T))) trackers[typeof(T)] = new T();
            return (T)trackers[typeof(T)];
        }

        // Null until the tracker is initialised (Vuforia's start initialises the object tracker).
        public T GetTracker<T>() where T : Tracker
        {
            Tracker t;
            return trackers.TryGetValue(typeof(T), out t) ? (T)t : null;
        }

        public StateManager GetStateManager() { return stateManager; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class FactorySetter : Attribute { }

    public class BehaviourComponentFactory
    {
        public static BehaviourComponentFactory Instance { get; set; } = new BehaviourComponentFactory();

        // Without a factory set by the app no behaviours are made.
        public virtual ImageTargetAbstractBehaviour AddImageTargetBehaviour(GameObject go) { return null; }
    }

    // Adds the app's concrete subclass of the abstract behaviour, found in the loaded assemblies.
    public class VuforiaBehaviourComponentFactory : BehaviourComponentFactory
    {
        public override ImageTargetAbstractBehaviour AddImageTargetBehaviour(GameObject go)
        {
            return (ImageTargetAbstractBehaviour)go.AddComponent(Concrete(typeof(ImageTargetAbstractBehaviour)));
        }

        internal static Type Concrete(Type baseType)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(n => n.Name == "Vuforia"))
                .SelectMany(a => a.GetTypes()).First(t => !t.IsAbstract && baseType.IsAssignableFrom(t));
        }
    }
}
