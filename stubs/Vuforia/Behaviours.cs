// Stands in for Vuforia's abstract behaviours, trackables and their event handler interface.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public abstract class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

        static readonly List<TrackableBehaviour> all = new List<TrackableBehaviour>();
        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        [SerializeField] protected string mTrackableName = "";
        Status mStatus = Status.NOT_FOUND;

        protected TrackableBehaviour() { all.Add(this); }

        public string TrackableName { get { return mTrackableName; } internal set { mTrackableName = value; } }
        public Status CurrentStatus { get { return mStatus; } }

        internal static TrackableBehaviour[] All
        {
            get { all.RemoveAll(t => t == null); return all.ToArray(); }
        }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            if (!handlers.Contains(handler)) handlers.Add(handler);
        }

        // Stub-only: sets the status and tells the registered handlers when it changes.
        public void SetStatus(Status status)
        {
            Status previous = mStatus;
            if (previous == status) return;
            mStatus = status;
            foreach (ITrackableEventHandler h in handlers.ToArray()) h.OnTrackableStateChanged(previous, status);
        }

        // Stub-only: what the camera sees, reported only while the object tracker runs. Found/extended reach only
        // enabled, active behaviours and only with an active data set; lost reaches every live behaviour. Returns how many changed.
        public static int SetStatusOfAll(Status status)
        {
            ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            if (tracker == null || !tracker.IsActive || (status != Status.NOT_FOUND && tracker.ActiveDataSets.Count == 0)) return 0;
            int changed = 0;
            foreach (TrackableBehaviour tb in All)
            {
                if (status != Status.NOT_FOUND && !(tb.enabled && tb.gameObject.activeInHierarchy)) continue;
                if (tb.mStatus != status) changed++;
                tb.SetStatus(status);
            }
            return changed;
        }
    }

    public abstract class ImageTargetAbstractBehaviour : TrackableBehaviour { }
    public abstract class CylinderTargetAbstractBehaviour : TrackableBehaviour { }
    public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }
    public abstract class DeviceTrackerAbstractBehaviour : MonoBehaviour { }
    public abstract class DigitalEyewearAbstractBehaviour : MonoBehaviour { }
    public abstract class HideExcessAreaAbstractBehaviour : MonoBehaviour { }
    public abstract class CloudRecoAbstractBehaviour : MonoBehaviour { }

    public class StateManager
    {
        public IEnumerable<TrackableBehaviour> GetTrackableBehaviours() { return TrackableBehaviour.All; }
    }
}
