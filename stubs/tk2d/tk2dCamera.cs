// Stand-in for 2D Toolkit's camera and camera anchor: a pixel camera, and an anchor that keeps its object at the
// middle of the camera's view plus its offset.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
}

public class tk2dCameraAnchor : MonoBehaviour
{
    public Vector2 offset = Vector2.zero;

    void Update()
    {
        Camera cam = Camera.main;
        Vector3 origin = cam != null ? cam.transform.position : Vector3.zero;
        transform.position = new Vector3(origin.x + Screen.width / 2f + offset.x, origin.y + Screen.height / 2f + offset.y, transform.position.z);
    }
}
