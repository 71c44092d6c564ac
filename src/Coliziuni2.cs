/*
 * When it touches a Scor trigger, gives the body an impulse of bounceSpeed toward that object's
 * centre, which pulls the body into the pickup rather than away from it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Coliziuni2 : MonoBehaviour
{
    public float bounceSpeed = 10f;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Scor"))
        {
            Vector2 directionToScore = ((Vector2)(other.transform.position - transform.position)).normalized;

            Debug.Log("ok"); 

            GetComponent<Rigidbody2D>().AddForce(directionToScore * bounceSpeed, ForceMode2D.Impulse);
        }
    }
}
