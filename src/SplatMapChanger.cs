using UnityEngine;

public class SplatMapChanger : MonoBehaviour {

	public Terrain t;
	float[,,] map;
	void Awake()
	{
		// Layer 0 holds steepness and layer 1 its complement, so the two weights at each filled
		// cell always sum to 1.
		map = new float[t.terrainData.alphamapHeight, t.terrainData.alphamapWidth, 2];

		for (int y = 0; y < t.terrainData.alphamapHeight; y++)
		{
			for (int x = 0; x < t.terrainData.alphamapWidth; x++)
			{
				// Normalise x/y coordinates to range 0-1 
				double y_01 = (double)x * 1.0f / (double) (t.terrainData.alphamapWidth - 1);
				double x_01 = (double)y * 1.0f / (double) (t.terrainData.alphamapHeight - 1);

				// Sample the steepness at this location (in normalised coordinates)
				float steepness = t.terrainData.GetSteepness((float)y_01, (float)x_01);

				// GetSteepness returns degrees from 0 to 90; a 45 degree slope gives 0.5 on each
				// layer.
				float steepnessFloat = steepness / 90.0f;

				Debug.Log(x + " " + y);

				map[y, x, 0] = steepnessFloat;
				map[y, x, 1] = 1 - steepnessFloat;
			}
		}
		
		// Finally assign the new splatmap to the terrainData: 
		t.terrainData.SetAlphamaps(0, 0, map);
	}
}
