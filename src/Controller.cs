/*
 * Slingshot launch that costs energy. While the RM energy slider is above zero, holding the mouse
 * drains it and tracks the drag, and releasing applies an impulse opposite the drag and plays the
 * jump sound. At zero energy all input is ignored, including a release, so a drag still in
 * progress when energy runs out never launches.
 */
using UnityEngine;

public class Controller : MonoBehaviour
{   public RM rm;
    public float forceMultiplier = 10f;
    public float maxDragDistance = 1f;
    private Rigidbody2D rb;
    private Vector2 dragStartPosition;
    private Vector2 dragEndPosition;
    private Vector2 dragDirection;
    private float dragDistance;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void Update()
    {    if (rm.slider2.value > 0)
    {
        if (Input.GetMouseButtonDown(0)) 
        {
            dragStartPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        if (Input.GetMouseButton(0)) 
        {
            Vector2 currentPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Example: with maxDragDistance 1 and forceMultiplier 10, any drag of 1 or more gives
            // an impulse of 10.
            dragDistance = Mathf.Clamp(Vector2.Distance(currentPosition, dragStartPosition), 0f, maxDragDistance);
            dragDirection = (currentPosition - dragStartPosition).normalized;
            // This drain comes on top of the one RM applies to the same slider while the button is
            // held.
            rm.slider2.value -= rm.decreaseSpeed2 * rm.energyCost * Time.deltaTime;

        }

        if (Input.GetMouseButtonUp(0))
        {
            dragEndPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            Vector2 force = -dragDirection * dragDistance * forceMultiplier;
            rb.AddForce(force, ForceMode2D.Impulse);AudioManager.Instance.PlaySFX("Salt");
        }
    }
    }
}
