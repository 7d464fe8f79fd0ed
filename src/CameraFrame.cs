/*
 * Each frame after the other updates, moves the camera ahead of the ball tagged Football so the
 * view spans from a fixed bottom line up past the ball.
 */
using UnityEngine;

[System.Serializable]
public class CameraFrame : MonoBehaviour {
    public float bottom;
    public float lead;
    public float above;
    public float minView;
    public Transform target;

    public CameraFrame() {
        bottom = -4f;
        lead = 2.5f;
        above = 1.5f;
        minView = 7.5f;
    }

    public virtual void Start() {
    }

    public virtual void LateUpdate() {
        if(target == null)
            target = GameObject.FindGameObjectWithTag("Football").transform;
        // The span runs from bottom to above the ball, with minView as its least value. For
        // example, a ball at y 2 gives 7.5, which halves to 3.75, so the camera centre sits at y
        // -0.25. A Lerp factor of 1 snaps the camera straight to the spot.
        var cameraHeight = target.position.y + above - bottom;
        cameraHeight = Mathf.Max(cameraHeight, minView);
        cameraHeight /= 2;
        transform.position = Vector3.Lerp(transform.position, new Vector3(target.position.x + lead, bottom + cameraHeight, -10), 1);
    }
}
