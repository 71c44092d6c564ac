/*
 * Moves the camera each frame part of the way toward the target, raised by yOffset and held at z
 * -10, so it eases after the target instead of snapping to it.
 */
using UnityEngine;

public class CameraUrmarire : MonoBehaviour
{
    public Transform target;
    public float FollowSpeed = 2f;
    public float yOffset = 1f;
    private bool isFollowing = true;

    void Update()
    {
        if (isFollowing)
        {
            Vector3 newPos = new Vector3(target.position.x, target.position.y + yOffset, -10f);
            // The fraction moved is FollowSpeed times frame time, for example 2 × 0.016 ≈ 3% of
            // the gap per frame; a FollowSpeed of 0 holds the camera still.
            transform.position = Vector3.Lerp(transform.position, newPos, FollowSpeed * Time.deltaTime);
        }
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Lava"))
        {
            FollowSpeed = 0f;
            Debug.Log("Lava");
        }
    }
}
