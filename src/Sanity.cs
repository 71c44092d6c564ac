/*
 * Raises the slider while the player is near any object tagged Scor. Near means closer than the
 * sum of the two CircleCollider2D radii plus threshold. The tagged objects are collected once in
 * Start, so ones created later are not counted, and destroyed ones are skipped by the null check.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sanity : MonoBehaviour
{
    public GameObject playerObject;
    public GameObject targetPrefab;
    public Slider slider;
    public float threshold = 1f; 
    public float increaseRate = 0.1f;

    private GameObject[] targets;

    void Start()
    {
        targets = GameObject.FindGameObjectsWithTag("Scor");
    }

    void Update()
    {
        foreach (GameObject target in targets)
        {
            if (target != null && playerObject != null)
            {
                float distance = Vector2.Distance(target.transform.position, playerObject.transform.position);
                float minDistance = target.GetComponent<CircleCollider2D>().radius +
                                    playerObject.GetComponent<CircleCollider2D>().radius + threshold;
                if (distance < minDistance)
                {
                    // Each nearby object adds its own share, so being near two at once doubles the
                    // rate.
                    slider.value += increaseRate * Time.deltaTime;
                    Debug.Log("Slider is increasing");
                }
            }
        }
    }
}
