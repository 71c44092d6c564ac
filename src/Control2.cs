/*
 * Works like a slingshot. Pressing the mouse records a world start point. Holding measures the
 * vector from the cursor back to that point, clamped to maxDragDistance. Releasing turns that
 * vector into an impulse.
 */
using UnityEngine;

public class Control2 : MonoBehaviour
{
    public float minPower = 0.5f;
    public float maxPower = 10f;
    public float powerMultiplier = 10f;
    public float maxDragDistance = 2f;

    private Vector2 startPos;
    private Vector2 direction;
    private float force;
    private bool isDragging;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            isDragging = true;
        }

        if (Input.GetMouseButton(0))
        {
            Vector2 currentPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            direction = startPos - currentPos;

            // Clamping before scaling caps force at maxDragDistance × powerMultiplier, which is 20
            // with the defaults.
            direction = Vector2.ClampMagnitude(direction, maxDragDistance);

            force = direction.magnitude * powerMultiplier;
        }

        // A click with no movement leaves direction at zero, and its normalized value is zero, so
        // minPower then gives no push.
        if (Input.GetMouseButtonUp(0))
        {
            isDragging = false;

            // The impulse runs opposite the drag with strength force, kept within minPower..maxPower.
            // Example: a clamped drag of 2 with multiplier 10 gives 20, held to maxPower 10.
            GetComponent<Rigidbody2D>().AddForce(direction.normalized * Mathf.Clamp(force, minPower, maxPower), ForceMode2D.Impulse);
        }
    }
    
   
}
