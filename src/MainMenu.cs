/*
 * Button handlers that load scenes by build index 0 or 1, quit the application, and resume the
 * AudioManager music, which lives across scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
  public void Play()
  {
      SceneManager.LoadScene(1);
  }

  public void QuitGame()
  {
      Application.Quit();
  }

  public void PlayAgain()
  {
      AudioManager.Instance.ResumeMusic();
      SceneManager.LoadScene(0);
      SceneManager.LoadScene(1);
  }

  public void ReturnTo()
  {       SceneManager.LoadScene(0);
          AudioManager.Instance.ResumeMusic();
  }

}
