using UnityEngine;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Fades this object's 2D light toward a target set by its distance from lightSource, moving at
/// most intensityChangeRate per second.
/// </summary>
public class Abs : MonoBehaviour
{
    public GameObject lightSource; // The GameObject to measure the distance from
    public float minIntensity; // The minimum intensity of the light
    public float maxIntensity = 1f; // The maximum intensity of the light
    public float distanceThreshold = 2f; // The distance threshold for the intensity fade
    public float intensityChangeRate = 1f; // The rate of change of the intensity

    private float currentIntensity; // The current intensity of the light

    private Light2D spotlight;

    void Start()
    {
        spotlight = GetComponent<Light2D>();
        spotlight.intensity = minIntensity;
    }

    void Update()
    {
        if (lightSource == null)
            return;

        float distance = Vector2.Distance(transform.position, lightSource.transform.position);

        // Calculate the target intensity based on the distance
        float targetIntensity = Mathf.Lerp(maxIntensity, minIntensity, distance / distanceThreshold);

        // Calculate the intensity change for this frame
        float intensityChange = intensityChangeRate * Time.deltaTime;

        // Equal values leave the intensity unchanged, so the light holds steady once it reaches
        // the target.
        if (currentIntensity < targetIntensity)
        {
            currentIntensity = Mathf.Min(currentIntensity + intensityChange, targetIntensity);
            Debug.Log("Code merge");
            // The clamp keeps the step from overshooting the configured range.
            currentIntensity = Mathf.Clamp(currentIntensity, minIntensity, maxIntensity);
        }
        else if (currentIntensity > targetIntensity)
        {
            currentIntensity = Mathf.Max(currentIntensity - intensityChange, targetIntensity);
            currentIntensity = Mathf.Clamp(currentIntensity, minIntensity, maxIntensity);
        }

        spotlight.intensity = currentIntensity;
    }
}
