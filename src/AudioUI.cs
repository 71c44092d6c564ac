/*
 * Sends each slider change to the shared AudioManager: the music slider sets the music source
 * volume and the sfx slider sets the effects volume, using the slider's current value.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioUI : MonoBehaviour
{
   public Slider musicslider;
   public Slider sfxslider;

   public void Start()
   {
      musicslider.onValueChanged.AddListener(a =>
      {
         MusicVol();
      });
      sfxslider.onValueChanged.AddListener(a =>
      {
         sfxVol();
      });
   }
   
   public void MusicVol()
   {
      Debug.Log("Se Misca");
      AudioManager.Instance.MusicVolume(musicslider.value);
   }
   public  void sfxVol()
   {
      AudioManager.Instance.SFXVolume(sfxslider.value);
   }

}
