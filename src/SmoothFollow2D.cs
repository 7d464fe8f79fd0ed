using UnityEngine;

[System.Serializable]
public partial class SmoothFollow2D : MonoBehaviour {
    public float smoothTime;
    public Transform target;
    public Transform thisTransform;
    public Transform originalPosition;
    public bool zoomToBall;
    public bool shouldZoomToPlayer;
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
    /// Zooms toward the given object for two seconds, after which StopFollowingBall returns to the
    /// wide view.
    /// </summary>
    public virtual void ChangeTarget(GameObject @object) {
        target = @object.transform;
        zoomToBall = true;
        Invoke("StopFollowingBall", 2f);
    }

    public virtual void StopFollowingBall() {
        zoomToBall = false;
    }

    public virtual void Update() {
        // A null target is refilled with the tagged football only while shouldZoomToPlayer is
        // false.
        if(target == null) {
            if(!shouldZoomToPlayer)
                target = GameObject.FindGameObjectWithTag("Football").transform;
        }
        // Each axis is damped and written back separately because Transform.position returns a
        // copy.
        if(zoomToBall) {
            var xValue = Mathf.SmoothDamp(thisTransform.position.x, target.position.x, ref velocity.x, smoothTime);
            var position = thisTransform.position;
            position.x = xValue;
            thisTransform.position = position;
            var yValue = Mathf.SmoothDamp(thisTransform.position.y, target.position.y, ref velocity.y, smoothTime);
            var position1 = thisTransform.position;
            position1.y = yValue;
            thisTransform.position = position1;
            var cam = GetComponent<Camera>();
            cam.orthographicSize = Mathf.SmoothDamp(cam.orthographicSize, 6, ref sizeVelocity, smoothTime);
        } else {
            // Outside the zoom the camera eases back to the origin and the wider 10.88 size.
            var xValue1 = Mathf.SmoothDamp(thisTransform.position.x, 0, ref velocity.x, smoothTime);
            var position2 = thisTransform.position;
            position2.x = xValue1;
            thisTransform.position = position2;
            var yValue1 = Mathf.SmoothDamp(thisTransform.position.y, 0, ref velocity.y, smoothTime);
            var position3 = thisTransform.position;
            position3.y = yValue1;
            thisTransform.position = position3;
            var cam = GetComponent<Camera>();
            cam.orthographicSize = Mathf.SmoothDamp(cam.orthographicSize, 10.88f, ref sizeVelocity, smoothTime);
        }
    }
}
