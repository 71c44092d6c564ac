/*
 * Logs the body's velocity every frame, estimated as the change in its Rigidbody2D position since
 * the last frame divided by that frame's time, and logs the name of each object it collides with.
 */
using UnityEngine;

public class BallDebug : MonoBehaviour
{
    private Rigidbody2D rb;
    private Vector2 lastPosition;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        lastPosition = rb.position;
    }

    void Update()
    {
        Vector2 currentPosition = rb.position;
        Vector2 currentVelocity = (currentPosition - lastPosition) / Time.deltaTime;

        Debug.Log("Velocity: " + currentVelocity);

        lastPosition = currentPosition;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        Debug.Log("Collision with " + collision.gameObject.name);
    }
}
