/*
 * Banks the ship's anchor toward its sideways motion. Each frame it measures how far the anchor
 * moved, picks right, left or level, and slerps the local rotation toward a matching yaw. A
 * direction change restarts the blend timer. Returning to level waits until the anchor has been
 * still for more than 0.2 s, so brief pauses do not make the tilt flicker. While player control is
 * off, the anchor is held level.
 */
using UnityEngine;

public class TiltManager : MonoBehaviour
{
    public float tilt;
    public Transform anchor;
    /// <summary>
    /// Anchor world position from the previous controlled frame.
    /// </summary>
    private Vector3 backupPos;
    private Quaternion rotation = Quaternion.identity;
    public PlaneDir currentDir;
    private float time;
    private float antiShake;
    public bool dontRotate;

    private void Start()
    {
    }

    private void OnEnable()
    {
        // Reset to the origin, so the first frame measures movement from there.
        this.backupPos = Vector3.zero;
        this.currentDir = PlaneDir.normal;
        this.time = 0f;
        this.rotation = Quaternion.identity;
        this.anchor.localRotation = this.rotation;
    }

    private void Update()
    {
        if (PlayerControl.Instance && !PlayerControl.Instance.IsControll)
        {
            // backupPos is not updated here, so the first frame after control returns measures
            // movement from the last controlled position.
            this.anchor.localEulerAngles = Vector3.zero;
            return;
        }
        Vector3 move = this.anchor.position - this.backupPos;
        // Undoing the anchor's roll about z turns world movement into the anchor's own frame, so x
        // is sideways relative to the ship.
        Vector3 localMove = Quaternion.Euler(0f, 0f, -this.anchor.eulerAngles.z) * move;
        float sideMove = localMove.x;
        this.backupPos = this.anchor.position;
        if (sideMove > 0f)
        {
            if (this.currentDir != PlaneDir.right)
            {
                this.currentDir = PlaneDir.right;
                this.time = 0f;
                this.antiShake = 0f;
                // With dontRotate the direction is still tracked, but the target rotation is left
                // unchanged.
                if (!this.dontRotate)
                {
                    this.rotation.eulerAngles = new Vector3(0f, -45f, 0f);
                }
            }
        }
        else if (sideMove < 0f)
        {
            if (this.currentDir != PlaneDir.left)
            {
                this.currentDir = PlaneDir.left;
                this.time = 0f;
                this.antiShake = 0f;
                if (!this.dontRotate)
                {
                    this.rotation.eulerAngles = new Vector3(0f, 45f, 0f);
                }
            }
        }
        else if (this.currentDir != PlaneDir.normal && (this.antiShake += Time.deltaTime) > 0.2f)
        {
            this.currentDir = PlaneDir.normal;
            this.time = 0f;
            this.antiShake = 0f;
            if (!this.dontRotate)
            {
                this.rotation.eulerAngles = new Vector3(0f, 0f, 0f);
            }
        }
        // time * tilt is the Slerp factor and rises each frame; with tilt 5 it reaches 1 after 0.2
        // s. Blending stops once time passes 1 s, until the next direction change.
        if (this.time < 1f)
        {
            this.time += Time.deltaTime;
            this.anchor.localRotation = Quaternion.Slerp(this.anchor.localRotation, this.rotation, this.time * this.tilt);
        }
    }
}
