using UnityEngine;

public class OutputTest : MonoBehaviour
{
	
	public AzureSkyLiteController getOutput;
	
	private Light thisLight;
	
	// Use this for initialization
	void Start ()
	{
		
		thisLight = GetComponent<Light>();
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		// While assigned, copies the sky's first curve and gradient outputs onto this Light every
		// frame.
		if (getOutput)
		{
			
			thisLight.intensity = getOutput.AzureGetCurveOutput(0);
			
			thisLight.color = getOutput.AzureGetGradientOutput(0);
		}
		
	}
}
