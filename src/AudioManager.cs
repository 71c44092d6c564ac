/*
 * Keeps one audio object alive across scene loads and plays clips, chosen by name, on three
 * sources: music, effects, and a third source fed from the JS array. Other scripts reach it only
 * through the static Instance, so Instance has to be set in Awake before their Start or event code
 * calls it. Each play call searches the matching Sound array again on every call.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
   public static AudioManager Instance;
    public Sound[] musicSounds, sfxSounds, JS;
    public AudioSource musicSource, sfxSource,JS1;
    /// <summary>
    /// The first copy claims Instance and survives scene loads. A later copy, such as one placed in
    /// a reloaded scene, destroys itself, so the music already playing carries on.
    /// </summary>
    private void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    private void Start()
    {
        PlayMusic("MusicaMeniu");
    }
    public void  ResumeMusic()
    {
        musicSource.UnPause();
    }
    public void PlayMusic(string name)
    {
        // The name must exactly match the name of one Sound in musicSounds; Array.Find returns the
        // first match.
        Sound s = System.Array.Find(musicSounds, x => x.name == name);
        musicSource.clip = s.audioClip;
        musicSource.Play();
    }
    public void PlayJS(string name)
    {
        Sound s = System.Array.Find(JS, x => x.name == name);
        JS1.clip = s.audioClip;
        JS1.Play();
    }
    public void PauseMusic()
    {
        musicSource.Pause();
    }
    public void PlaySFX(string name)
    {
        Sound s = System.Array.Find(sfxSounds, x => x.name == name);
        sfxSource.clip =s.audioClip;
        sfxSource.Play();
    }
    public void MusicVolume(float volume)
    {
        Debug.Log("Schimba Volum");
        musicSource.volume = volume;
    }
    public void SFXVolume(float volume)
    {
        sfxSource.volume = volume;
    }
    
}
