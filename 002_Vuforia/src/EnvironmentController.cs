using UnityEngine;

/// <summary>
/// Hands the scene's environment map on to the materials of loaded models, through RSRM.
/// </summary>
public class EnvironmentController : MonoBehaviour
{
    [SerializeField]
    private Texture _environmentMap = null;

    private static Texture _rsrm = null;
    public static Texture RSRM
    {
        get { return _rsrm; }
    }

    void Awake()
    {
        _rsrm = _environmentMap;
    }
}
