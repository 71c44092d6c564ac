/*
 * Handles the player's pickups and hazards by trigger tag. A Scor pickup raises a score kept in
 * PlayerPrefs, updates the text, plays a sound, adds energy to the RM slider and pulses this
 * object's Light2D. A Moarte hazard stops the child particles, takes energy, sets a fixed
 * velocity, swells and recolours the light, and loads build index 2 after a delay. The RM is found
 * once in Start, and when it is null the slider steps are skipped.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Coliziuni : MonoBehaviour
{
    public Color lightColor;
    public TextMeshProUGUI scoreText;
    
    void Start()
    {
        // FindObjectOfType gives an active RM or null; both slider changes below check for null
        // first.
        rm = FindObjectOfType<RM>();
    }
    private RM rm;
    
    /// <summary>
    /// pulseDuration is also the energy added per pickup, and pulseIntensityMultiplier is also the
    /// delay in seconds before the scene loads after a hazard, so changing either one changes both
    /// uses.
    /// </summary>
    private const float pulseDuration = 0.2f;
    private const float pulseIntensityMultiplier = 1.5f;
    private const float spikePenalty = 1f;
    private const float lightPulseRadius = 2f;
    private const float lightPulseIntensity = 0.6f;
    private const float lightPulseDuration = 1f;
    

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Scor"))
        {
            // The count is read from and written back to the score key on every pickup, so it
            // continues from whatever value the key already holds.
            int points = PlayerPrefs.GetInt("score", 0);
            points++;
            PlayerPrefs.SetInt("score", points);
            scoreText.text = "SCORE : " + points;
            AudioManager.Instance.PlaySFX("Score");
            if (rm != null)
            {
                // Adds 0.2 energy; the Slider clamps the result to its own minimum and maximum.
                rm.slider2.value = rm.slider2.value + pulseDuration; 
            }
            StartCoroutine(PulseLight2D());
            Destroy(other.gameObject);
        }
        else if (other.CompareTag("Moarte"))
        {
            StopParticles();
            AudioManager.Instance.PlaySFX("Spiked");
            if (rm != null)
            {
                rm.slider2.value -= spikePenalty; 
            }
            Destroy(other.gameObject);
            GetComponent<Rigidbody2D>().velocity = new Vector2(1, 1);
            StartCoroutine(IncreaseLight2DIntensity(lightPulseDuration, lightPulseRadius, lightPulseIntensity));
            // Invoke calls LoadScene by name after 1.5 seconds.
            Invoke("LoadScene", pulseIntensityMultiplier);
        }
    }
    void LoadScene()
    {
        AudioManager.Instance.PauseMusic();
        SceneManager.LoadScene(2); 
    }
    IEnumerator PulseLight2D()
    {
        Light2D light2D = GetComponent<Light2D>();

        if (light2D != null)
        {
            // The pulse starts from a fixed 1.2, not the light's current intensity. It rises to
            // 1.8 over 0.2 seconds, then falls back to 1.2 over another 0.2.
            float originalIntensity = 1.2f;

            float targetIntensity = originalIntensity * pulseIntensityMultiplier;

            float elapsedTime = 0f;
            while (elapsedTime < pulseDuration)
            {
                elapsedTime += Time.deltaTime;
                float t = elapsedTime / pulseDuration;
                // On the last frame t can go above 1; Mathf.Lerp clamps it, so each ramp ends
                // exactly on its end value.
                light2D.intensity = Mathf.Lerp(originalIntensity, targetIntensity, t);
                yield return null;
            }

            elapsedTime = 0f;
            while (elapsedTime < pulseDuration)
            {
                elapsedTime += Time.deltaTime;
                float t = elapsedTime / pulseDuration;
                light2D.intensity = Mathf.Lerp(targetIntensity, originalIntensity, t);
                yield return null;
            }
        }
    }

    IEnumerator IncreaseLight2DIntensity(float duration, float finalRadius, float finalIntensity)
    {
        Light2D light2D = GetComponent<Light2D>();

        if (light2D == null)
        {
            yield break;
        }

        // The starting values are saved so the second phase can ease intensity and radius back to
        // them.
        Color originalColor = light2D.color;
        float originalIntensity = light2D.intensity;
        float originalRadius = light2D.pointLightOuterRadius;

        float elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / duration;

            light2D.intensity = Mathf.Lerp(originalIntensity, finalIntensity, t);
            light2D.pointLightOuterRadius = Mathf.Lerp(originalRadius, finalRadius, t);
            light2D.color = Color.Lerp(originalColor, lightColor, t);

            yield return null;
        }

        light2D.intensity = finalIntensity;
        light2D.pointLightOuterRadius = finalRadius;
        light2D.color = lightColor;

        // Intensity and radius close a share of 0.5 × deltaTime of the remaining gap each frame,
        // for example about 0.8% at 60 fps. The colour stays at lightColor.
        while (light2D.intensity > originalIntensity || light2D.pointLightOuterRadius > originalRadius)
        {
            light2D.intensity = Mathf.Lerp(light2D.intensity, originalIntensity, 0.5f * Time.deltaTime);
            light2D.pointLightOuterRadius = Mathf.Lerp(light2D.pointLightOuterRadius, originalRadius, 0.5f * Time.deltaTime);
            yield return null;
        }

        light2D.intensity = originalIntensity;
        light2D.pointLightOuterRadius = originalRadius;
    }
    void StopParticles()
    {
        // Only direct children are checked, not grandchildren or deeper.
        foreach (Transform child in transform)
        {
            ParticleSystem particleSystem = child.GetComponent<ParticleSystem>();
            if (particleSystem != null)
            {
                particleSystem.Stop();
            }
        }
    }

}
