/*
 * Each frame fits this Canvas's transform to cam's frustum cross-section at dist before the far
 * clip plane. The average of the four corners becomes the local position, and one extent is
 * enlarged to match targetRatio, which is taken from the screen at start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class SizeFix : MonoBehaviour {
  public Camera cam;
  public float dist;

  public float targetRatio = 4f;

  public void Start() {
      targetRatio = (float)Screen.width / (float)Screen.height;
      cam.fieldOfView = Camera.main.fieldOfView;
  }

  void Update() {
      Vector3[] corners = new Vector3[4] ;
      cam.CalculateFrustumCorners(new Rect(0, 0, 1, 1), cam.farClipPlane - dist, Camera.MonoOrStereoscopicEye.Mono, corners);

      Vector3 pos = Vector3.zero;
      Vector3 min = corners[0];
      Vector3 max = corners[0];
      for(int i = 0; i < 4; i++)
      {
          pos += corners[i] * 0.25f;
          min = Vector3.Min(corners[i], min);
          max = Vector3.Max(corners[i], max);
      }

      transform.localPosition = pos;

      float width = max.x - min.x;
      float height = max.y - min.y;
      // For example, with width 8, height 6 and ratio 2, 8/2 = 4 < 6, so width becomes 12.
      if(width / targetRatio < height)
      {
          // too high
          width = height * targetRatio;
      }
      else if(width / targetRatio > height)
      {
          // too wide
          height = width / targetRatio;
      }

      transform.localScale = new Vector3(width, height, 1);
  }
}
