/*
 * Moves a camera with smoothing, either onto a target while zoomed in or back to the world origin
 * while zoomed out. ChangeTarget starts the zoomed-in mode and schedules StopFollowingBall two
 * seconds later to end it. Update eases position and orthographic size toward whichever mode is
 * active.
 */
using UnityEngine;

[System.Serializable]
public class SmoothFollow2D : MonoBehaviour {
    public float smoothTime;
    public Transform target;
    public Transform thisTransform;
    public Transform originalPosition;
    public bool zoomToBall;
    public bool shouldZoomToPlayer;
    /// <summary>
    /// These per-axis damping speeds are read and updated by Mathf.SmoothDamp each frame. Both
    /// modes share them, so motion carries over when the mode switches.
    /// </summary>
    public Vector2 velocity;
    public float sizeVelocity;

    public SmoothFollow2D() {
        smoothTime = 0.3f;
    }

    public virtual void Start() {
        thisTransform = transform;
        originalPosition = transform;
    }

    /// <summary>
    /// Calling this again within two seconds schedules another StopFollowingBall, so the earlier
    /// call can end the zoom sooner.
    /// </summary>
    public virtual void ChangeTarget(GameObject targetObject) {
        target = targetObject.transform;
        zoomToBall = true;
        Invoke("StopFollowingBall", 2f);
    }

    public virtual void StopFollowingBall() {
        zoomToBall = false;
    }

    public virtual void Update() {
        if(target == null) {
            if(!shouldZoomToPlayer)
                target = GameObject.FindGameObjectWithTag("Football").transform;
        }
        if(zoomToBall) {
            var position = thisTransform.position;
            // Each axis is damped on its own and written back before the next axis reads the
            // position.
            position.x = Mathf.SmoothDamp(position.x, target.position.x, ref velocity.x, smoothTime);
            thisTransform.position = position;
            position = thisTransform.position;
            position.y = Mathf.SmoothDamp(position.y, target.position.y, ref velocity.y, smoothTime);
            thisTransform.position = position;
            var cam = GetComponent<Camera>();
            cam.orthographicSize = Mathf.SmoothDamp(cam.orthographicSize, 6, ref sizeVelocity, smoothTime);
        } else {
            var position = thisTransform.position;
            position.x = Mathf.SmoothDamp(position.x, 0, ref velocity.x, smoothTime);
            thisTransform.position = position;
            position = thisTransform.position;
            position.y = Mathf.SmoothDamp(position.y, 0, ref velocity.y, smoothTime);
            thisTransform.position = position;
            var cam = GetComponent<Camera>();
            cam.orthographicSize = Mathf.SmoothDamp(cam.orthographicSize, 10.88f, ref sizeVelocity, smoothTime);
        }
    }
}
