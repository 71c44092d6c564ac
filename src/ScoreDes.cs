/*
 * When playerObject first enters the trigger, disables the solid collider so the player can pass
 * through. It then lowers scoreIntensity by 0.2 per second and destroys this object once it
 * reaches zero, which takes 5 seconds from the default of 1.
 */
using UnityEngine;

public class ScoreDes : MonoBehaviour
{
    public int scoreValue = 10; 
    public Collider2D physicsCollider;
    public Collider2D triggerCollider;
    public GameObject playerObject;
    public float scoreIntensity = 1f; 

    private bool isPlayerColliding;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The flag latches on the first entry, so later entries do nothing and the countdown never
        // restarts.
        if (collision.gameObject == playerObject && !isPlayerColliding)
        {
            isPlayerColliding = true;
            physicsCollider.enabled = false;
        }
    }

    private void Update()
    {
        if (isPlayerColliding)
        {
            Debug.Log("Intensitaeta scade");
            scoreIntensity -= 0.2f * Time.deltaTime;
            if (scoreIntensity <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }
}
