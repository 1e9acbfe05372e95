/*
 * Each LateUpdate moves the main camera a fixed fraction, Speed, of the remaining way toward the
 * target plus offset, so it eases in at a frame-rate dependent pace.
 */
using UnityEngine;

// Simple camera follow that only follows the player basically
public class CameraFollowBehavior : MonoBehaviour
{
    public Transform Target;

    public float Speed = 0.2f;

    [SerializeField] private Vector3 _offset;

    private void LateUpdate()
    {
        if (Target == null)
        {
            return;
        }
        
        var targetPosition = Target.position + _offset;
        var interpolatedPosition = Vector3.Lerp(Camera.main.transform.position, targetPosition, Speed);
        Camera.main.transform.position = interpolatedPosition;
    }
}
