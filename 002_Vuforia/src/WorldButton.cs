/*
 * Billboards the button: once per rendered frame it gives its shared material the current camera's
 * camera-to-world matrix with the translation zeroed, for the shader's _Billboard_Matrix property.
 */
using UnityEngine;

public class WorldButton : MonoBehaviour {
	Material billboardMaterial;
	int lastFrame = -1;
	int propId = -1;

	public ObjectAnimationController parentController { get; set; }
	
	void Start()
	{
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
        billboardMaterial = GetComponent<MeshRenderer>().sharedMaterial;
        propId = Shader.PropertyToID("_Billboard_Matrix");
    }

    private void OnWillRenderObject()
    {
        // The material is shared, so the frame check keeps it from being set again in the same
        // frame when there are several cameras or buttons.
        if (lastFrame != Time.renderedFrameCount)
        {
            Camera camera = Camera.current;
            Matrix4x4 matrix = camera.cameraToWorldMatrix;
            matrix.m03 = 0;
            matrix.m13 = 0;
            matrix.m23 = 0;
            billboardMaterial.SetMatrix(propId, matrix);
            lastFrame = Time.renderedFrameCount;
        }
    }
}
