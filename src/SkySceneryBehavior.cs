/*
 * Keeps a fixed offset from Anchor, taken at Start, closing FollowSpeed of the gap each frame (0.7
 * leaves 30%).
 */
using UnityEngine;

public class SkySceneryBehavior : MonoBehaviour
{
    public Transform Anchor;

    public float FollowSpeed = 0.7f;

    private Vector3 _offset;

    private void Start()
    {
        _offset = transform.position - Anchor.position;
    }

    private void Update()
    {
        transform.position = Vector3.Lerp(transform.position, Anchor.position + _offset, FollowSpeed);
    }
}
