/*
 * Once the slider reaches exactly zero, freezes game time, stops the music, plays the JS clip and
 * shows the image. After delay seconds of real time it restores time and loads build index 2.
 * isJumpscareShown lets this run only once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class JS : MonoBehaviour
{
    public Slider slider;
    public GameObject jumpscareImage;
    public float delay = 4f;

    private bool isJumpscareShown;

    private void Update()
    {

        if (!isJumpscareShown && slider.value == 0)
        {
            ShowJumpscare();
        }
    }

    private void ShowJumpscare()
    {
        isJumpscareShown = true;
        Time.timeScale = 0f;
        AudioManager.Instance.PauseMusic();
         AudioManager.Instance.SFXVolume(1);
        AudioManager.Instance.PlayJS("JS");
        jumpscareImage.SetActive(true);
        
        StartCoroutine(LoadNextSceneAfterDelay());
    }

    private IEnumerator LoadNextSceneAfterDelay()
    {
        // Realtime waiting is needed because timeScale is 0 here, and a scaled WaitForSeconds
        // would never finish.
        yield return new WaitForSecondsRealtime(delay);

        Time.timeScale = 1f;
        AudioManager.Instance.SFXVolume(0.5f);
        SceneManager.LoadScene(2);
    }
}
