using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This class implements two <see cref="RuntimeInitializeOnLoadMethodAttribute"/> callbacks
    /// executed differently depending on whether "Load Vuforia Runtime on Awaken" is enabled or not
    /// in the Vuforia license settings.
    /// </summary>
    /// <seealso cref="https://docs.unity3d.com/ScriptReference/RuntimeInitializeOnLoadMethodAttribute.html"/>
    static class VuforiaRuntimeInitialization
    {

        /// <summary>
        /// This method initializes the Vuforia platform rendering.
        /// It is executed regardless of whether "Load Vuforia Runtime on Awaken" is enabled
        /// or not in the Vuforia license settings.
        /// </summary>
        /// <remarks>
        /// NOTE: Executed before the first scene is loaded
        /// </remarks>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void InitPlatform()
        {
            // Standard initialization parameters must be set before the platform is initialized.
            VuforiaUnity.SetStandardInitializationParameters();
            // Runs before the first scene loads, so a platform player exists before any scene
            // object touches Vuforia.
            VuforiaRuntime.Instance.InitPlatform(CreateUnityPlayer());
        }


        /// <summary>
        /// This method initializes the Vuforia SDK and trackers.
        /// It is only executed if "Load Vuforia Runtime on Awaken" is enabled
        /// in the Vuforia license settings.
        /// </summary>
        /// <remarks>
        /// NOTE: Executed after the first scene is loaded
        /// </remarks>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void InitVuforia()
        {
            // With delayed initialization the SDK is not started here, leaving QueryPermissions to
            // start it once camera permission is granted.
            if (!VuforiaAbstractConfiguration.Instance.Vuforia.DelayedInitialization)
            {
                VuforiaRuntime.Instance.InitVuforia();
            }
        }


        /// <summary>
        /// This method returns a platform specific Vuforia unity player implementation
        /// <returns><see cref="IUnityPlayer"/></returns>
        static IUnityPlayer CreateUnityPlayer()
        {
            // The null player is the fallback when none of the platform checks match.
            IUnityPlayer player = new NullUnityPlayer();
            // Android
            if (Application.platform == RuntimePlatform.Android)
            {
                player = new AndroidUnityPlayer();
            }
            // iOS
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                player = new IOSUnityPlayer();
            }
            // Unity editor simulation
            else if (VuforiaRuntimeUtilities.IsPlayMode())
            {
                player = new PlayModeUnityPlayer();
            }
            // Windows Store
            else if (VuforiaRuntimeUtilities.IsWSARuntime())
            {
                player = new WSAUnityPlayer();
            }
            return player;
        }

    }

}//namespace Vuforia
