using UnityEngine;
using UnityEngine.UI;
public class TimeSlider : MonoBehaviour
{
	public AzureSkyLiteController sky;
	private Slider slider;
	
	// Use this for initialization
	void Start ()
	{
		slider = gameObject.GetComponent<Slider>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Pushes the slider value to the sky as its time every frame. This object needs a Slider.
		sky.AzureSetTime(slider.value,0);
	}
}
