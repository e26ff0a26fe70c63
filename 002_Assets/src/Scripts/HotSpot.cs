using UnityEngine;

/// <summary>
/// A zone of the camera picture watched by the camera plug-in (MotionSkeleton). Its centre is the transform's
/// position read in the picture's 0..1 coordinates (x to the right, y up) and its size is <c>size</c>.
/// While it is Available it turns Triggering when the activity measured in it reaches triggerActivity, and back
/// to Available when the activity falls under it; an Unavailable hotspot stays so until it is made Available.
/// </summary>
public class HotSpot : MonoBehaviour {

    public enum ECameraUsed {
        HUDCamera,
    }

    public enum EHotSpotState {
        Available,
        Unavailable,
        Triggering,
    }

    public enum EHotSpotGenre {
        Rumbly,
    }

    public enum EBoundsProcessingType {
        UseBoxCollider,
    }

    /// <summary>
    /// Width and height of the zone, in the camera picture's 0..1 coordinates.
    /// </summary>
    [Tooltip("Width and height of the zone, in the camera picture's 0..1 coordinates.")]
    public Vector2 size = new Vector2(0.2f, 0.2f);

    /// <summary>
    /// The activity in the zone (0..1) from which the hotspot is triggering.
    /// </summary>
    [Tooltip("The activity in the zone (0..1) from which the hotspot is triggering.")]
    public float triggerActivity = 0.1f;

    /// <summary>
    /// The activity measured in the zone this frame (0..1).
    /// </summary>
    [HideInInspector]
    public float currentActivity;

    /// <summary>
    /// The change of the activity since the previous frame.
    /// </summary>
    [HideInInspector]
    public float diffMag;

    [HideInInspector]
    public EHotSpotGenre HotSpotGenre;

    [HideInInspector]
    public EBoundsProcessingType BoundsProcessingType;

    [HideInInspector]
    public ECameraUsed CameraUsed;

    private EHotSpotState _status = EHotSpotState.Available;
    private int _id;

    public EHotSpotState HotSpotStatus {
        get {
            return _status;
        }
        set {
            _status = value;
        }
    }

    /// <summary>
    /// Registers the zone with the camera plug-in.
    /// </summary>
    /// <returns><c>true</c> if the camera runs and took the zone; else it is registered once the camera runs.</returns>
    public bool AddMeAsHotSpot() {
        Vector3 centre = transform.position;
        _id = MotionSkeleton.addHotSpot(centre.x - size.x / 2f, centre.y - size.y / 2f, centre.x + size.x / 2f, centre.y + size.y / 2f);
        return _id > 0;
    }

    void Update() {
        if (!MotionSkeleton.isActive()) {
            Measure(0f);
            return;
        }

        // Follow the transform; a zone that the camera forgot when it stopped is registered again.
        Vector3 centre = transform.position;
        if (_id <= 0 || !MotionSkeleton.updateHotSpot(_id, centre.x - size.x / 2f, centre.y - size.y / 2f, centre.x + size.x / 2f, centre.y + size.y / 2f)) {
            if (!AddMeAsHotSpot()) {
                Measure(0f);
                return;
            }
        }

        Measure(MotionSkeleton.testHotSpot(_id));
    }

    void Measure(float activity) {
        diffMag = activity - currentActivity;
        currentActivity = activity;

        if (_status == EHotSpotState.Available && currentActivity >= triggerActivity) {
            _status = EHotSpotState.Triggering;
        } else if (_status == EHotSpotState.Triggering && currentActivity < triggerActivity) {
            _status = EHotSpotState.Available;
        }
    }

    void OnDestroy() {
        if (_id > 0) {
            MotionSkeleton.removeHotSpot(_id);
        }
    }
}
