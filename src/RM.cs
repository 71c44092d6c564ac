/*
 * Drains two sliders every frame. slider2 drops by decreaseSpeedWhenHeld per second while the
 * mouse button is held and by decreaseSpeed1 otherwise; slider1 drops by decreaseSpeed2. Each
 * drain stops once its slider is at zero or below, and the Slider clamps to its own minimum.
 * Controller and Coliziuni also read and change slider2.
 */
using UnityEngine;
using UnityEngine.UI;

public class RM : MonoBehaviour
{
    public Slider slider1;
    public Slider slider2;
    public float decreaseSpeed1 = 0.5f;
    public float decreaseSpeed2 = 1f;
    public float energyCost = 1f;
    public float decreaseSpeedWhenHeld = 0.5f;

    private void Update()
    {
        if (slider2.value > 0)
        {
            if (Input.GetMouseButton(0))
            {
                slider2.value -= decreaseSpeedWhenHeld * Time.deltaTime;
            }
            else
            {
                slider2.value -= decreaseSpeed1 * Time.deltaTime;
            }
        }
        
        if (slider1.value > 0)
        {
            slider1.value -= decreaseSpeed2 * Time.deltaTime;
        }
    }
}
