/*
 * Shows or hides the content under a Vuforia image target as its tracking state changes. Start
 * registers this component with the TrackableBehaviour on the same object, and Vuforia then calls
 * OnTrackableStateChanged. That method picks one of three handlers, each recording "found",
 * "extended" or "lost" in TrackingState. Each handler switches every Renderer and Collider below
 * this object, inactive children included. DisableRendering hides them without touching that
 * state.
 */
using UnityEngine;

namespace Vuforia
{
    public class MyTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
    {


        #region PRIVATE_MEMBER_VARIABLES

        private TrackableBehaviour mTrackableBehaviour;
        /// <summary>
        /// Starts as "lost" and stays so if Start finds no TrackableBehaviour, since no callbacks
        /// are registered then.
        /// </summary>
        private string trackingState = "lost";

        #endregion // PRIVATE_MEMBER_VARIABLES

        #region PUBLIC_PROPERTIES
        public string TrackingState
        {
            get { return trackingState; }
        }
        #endregion // PUBLIC_PROPERTIES

        #region UNTIY_MONOBEHAVIOUR_METHODS
        void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }
        #endregion // UNTIY_MONOBEHAVIOUR_METHODS

        #region PUBLIC_METHODS


        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            // Every status other than DETECTED, TRACKED or EXTENDED_TRACKED is handled as lost.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED)
            {
                OnTrackingFound();
            }
            else if (newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                OnExtendedTrackingFound();
            }
            else
            {
                OnTrackingLost();
            }
        }

        void OnExtendedTrackingFound()
        {
            MyDebug.Log("Extended tracking enabled");
            trackingState = "extended";

            // Passing true includes components on inactive children, and this object's own
            // components are part of the result too.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Enable rendering:
            foreach (Renderer component in rendererComponents)
            {
                // In extended tracking everything is shown except renderers on objects named
                // exactly "ImageTargetFound", which are hidden; OnTrackingFound shows those too.
                if (component.gameObject.name == "ImageTargetFound")
                {
                    component.enabled = false;
                }
                else
                {
                    component.enabled = true;
                }
            }

            // Enable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }
        }


        void OnTrackingFound()
        {
            trackingState = "found";

            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Enable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }

            // Enable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }

            // TrackableName is read from the behaviour that registered this handler, so it is set
            // whenever Vuforia calls in.
            MyDebug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        }


        void OnTrackingLost()
        {
            trackingState = "lost";
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Disable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }

            // Disable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }

            MyDebug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        /// <summary>
        /// Disables rendering to stop the AR content appearing on top of the
        /// real time camera video.
        /// This method also logs the event to the console.
        /// </summary>
        public void DisableRendering()
        {
            // Hides everything the same way as OnTrackingLost but leaves trackingState as it was,
            // so TrackingState may still read "found" while nothing is visible.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Disable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }

            // Disable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }

            MyDebug.Log("Rendering of trackable " + mTrackableBehaviour.TrackableName + " disabled");
        }
        #endregion // PUBLIC_METHODS
    }
}
