/*
 * Each frame, rebuilds the trail as a straight line of points from this object to lightSource. It
 * emits only when the two are closer than maxDistance, with more points the closer they are: 2 at
 * maxDistance, up to 20 at minDistance or nearer.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class LightSourceTrail : MonoBehaviour
{
    public TrailRenderer trailRenderer;
    public Transform lightSource;
    public float trailTime = 0.1f;
    public float minDistance = 0.1f; 
    public float maxDistance = 1f; 

    void Start()
    {
        trailRenderer.time = trailTime;
    }

    void LateUpdate()
    {
        if (lightSource == null)
            return;

        float distance = Vector3.Distance(transform.position, lightSource.position);
        // The bounds are swapped, so this is 0 at maxDistance or farther and 1 at minDistance or
        // nearer. Example: 0.55 with the defaults gives 0.5, and that gives 11 points.
        float scaleFactor = Mathf.InverseLerp(maxDistance, minDistance, distance);
        trailRenderer.emitting = scaleFactor > 0f;

        if (trailRenderer.emitting)
        {
            int numPoints = Mathf.RoundToInt(Mathf.Lerp(2, 20, scaleFactor));
            Vector3[] points = new Vector3[numPoints];
            // numPoints is at least 2, so this never divides by zero and the last point lands
            // exactly on lightSource.
            float incrementFactor = 1f / (numPoints - 1f);

            for (int i = 0; i < numPoints; i++)
            {
                float t = i * incrementFactor;
                points[i] = Vector3.Lerp(transform.position, lightSource.position, t);
            }

            // Clearing removes last frame's points, so only this frame's line is drawn.
            trailRenderer.Clear();
            for (int i = 0; i < numPoints; i++)
            {
                trailRenderer.AddPosition(points[i]);
            }
        }
    }
}
