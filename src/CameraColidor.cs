/*
 * Runs a death sequence when this object's trigger touches something tagged Lava. It plays a
 * sound, stops the player's particles, freezes and then disables the camera follow, and fades this
 * object's light. On timers it then destroys the player and loads build index 2. The fade is a
 * coroutine, but the two timed steps use Invoke by method name, so renaming DestroyPlayer or
 * LoadScene stops them without any compile error.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;

public class CameraColidor : MonoBehaviour
{ 
    public Light2D light2D;
    public float lightDecreaseSpeed = 0.2f;
    public GameObject playerObject;
    public float destroyDelay = 2f;
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Lava"))
        {
            AudioManager.Instance.PlaySFX("Moarte");
            ParticleSystem particleSystem = playerObject.GetComponentInChildren<ParticleSystem>();
            if (particleSystem != null)
            {
                particleSystem.Stop();  
            }

            CameraUrmarire cameraUrmarire = Camera.main.GetComponent<CameraUrmarire>();
            if (cameraUrmarire != null)
            {
                cameraUrmarire.FollowSpeed = 0f;
            }

            // Turns the lava collider into a trigger, so solid bodies pass through it from now on.
            collision.gameObject.GetComponent<Collider2D>().isTrigger = true;

            GetComponent<Rigidbody2D>().velocity = new Vector2(1, 1);

            StartCoroutine(DecreaseLightIntensity());
            
            Camera.main.GetComponent<CameraUrmarire>().enabled = false;
            
            // Both delays are 2 seconds by default; destroyDelay can be set in the inspector, but
            // the scene load is fixed at 2.
            Invoke("DestroyPlayer", destroyDelay);
            
            Invoke("LoadScene", 2f);
        }
    }
    private void LoadScene()
    {
        AudioManager.Instance.PauseMusic();
        SceneManager.LoadScene(2); 
    }

    IEnumerator DecreaseLightIntensity()
    {
         Light2D light2D = GetComponent<Light2D>();
        
        // The light fades by lightDecreaseSpeed per second. Example: from intensity 1 at 0.2 per
        // second the fade takes 5 seconds, which is longer than the 2 seconds before the scene
        // loads.
        while (light2D.intensity > 0f)
        {
             light2D.intensity -= lightDecreaseSpeed * Time.deltaTime;
            
            yield return null;
        }
    }
    
    void DestroyPlayer()
    {
        Destroy(playerObject);
    }
}
