/*
 * On start, overwrites the whole splatmap of the attached terrain. A 3 by 3 cell block at this
 * object's offset from the terrain origin gets layer 0, and every other cell gets layer 1.
 */
using System.Linq;
using UnityEngine;

public class TerrainPaintTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Terrain terrain = transform.GetComponent<Terrain>();
        TerrainData terrainData = terrain.terrainData;
        float[,,] splatmapData = new float[terrainData.alphamapWidth, terrainData.alphamapHeight, terrainData.alphamapLayers];
        Debug.Log("terrainData.alphamapWidth " + terrainData.alphamapWidth);
        Debug.Log("terrainData.alphamapHeight " + terrainData.alphamapHeight);

        // The world-unit offsets are truncated to int and used directly as cell indices. Row y is
        // matched against Z and column xa against X.
        var z = (int)(this.transform.position.z - terrain.GetPosition().z);
        var x = (int)(this.transform.position.x - terrain.GetPosition().x);
        for (int y = 0; y < terrainData.alphamapHeight; y++)
        {
            float y_01 = (float)y / (float)terrainData.alphamapHeight;

            for (int xa = 0; xa < terrainData.alphamapWidth; xa++)
            {
                float x_01 = (float)xa / (float)terrainData.alphamapWidth;
                float height = terrainData.GetHeight(Mathf.RoundToInt(y_01 * terrainData.heightmapHeight), Mathf.RoundToInt(x_01 * terrainData.heightmapWidth));
                Vector3 normal = terrainData.GetInterpolatedNormal(y_01, x_01);
                float steepness = terrainData.GetSteepness(y_01, x_01);
                // Needs at least two layers; any further layers stay at 0.
                float[] splatWeights = new float[terrainData.alphamapLayers];

                // Both differences below 2 select three cells per axis: with z = 10, the rows are
                // 9, 10 and 11.
                if (Mathf.Abs(y - z) < 2 && Mathf.Abs(xa - x) < 2)
                {
                    splatWeights[0] = 1f;
                    splatWeights[1] = 0f;
                }
                else
                {
                    splatWeights[0] = 0f;
                    splatWeights[1] = 1f;
                }
                // Normalises the weights to sum to 1; with exactly one layer at 1, the divisor is
                // 1.
                float z2 = splatWeights.Sum();
                for (int i = 0; i < terrainData.alphamapLayers; i++)
                {
                    splatWeights[i] /= z2;
                    splatmapData[xa, y, i] = splatWeights[i];
                }
            }
        }
        terrainData.SetAlphamaps(0, 0, splatmapData);
    }
}
