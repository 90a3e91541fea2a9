/*
 * Base for progress bars, where subclasses pass a value and a maximum each frame and these methods
 * scale _growRect's x to their ratio.
 */
using UnityEngine;

public class UIBarGrowGeneral : MonoBehaviour {
public RectTransform _growRect;
    public UIAcceptedResourcesLoader _myLoader;
	public void ApplyGrowInt(int growValue, int growMax, float rectHeight = 1.0f)
	{
		// A zero maximum gives an empty bar instead of dividing by zero. The ratio is not clamped,
		// so 3 of 2 scales x to 1.5.
		if (growMax == 0)
		{
			_growRect.localScale = new Vector3(0,rectHeight,1.0f);
		}
		else
		{
			_growRect.localScale = new Vector3((float)growValue/(float)growMax,rectHeight,1.0f);
		}
	}
	public void ApplyGrowFloat(float growValue, float growMax, float rectHeight = 1.0f)
	{
		if (growMax == 0.0f)
		{
			_growRect.localScale = new Vector3(0,rectHeight,1.0f);
		}
		else
		{
			_growRect.localScale = new Vector3(growValue/growMax,rectHeight,1.0f);
		}
	}
}
