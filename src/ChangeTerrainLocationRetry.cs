/*
 * Once, on the 120th physics step, paints a 42 by 42 patch of the active terrain's alphamap,
 * starting at this object's position relative to the terrain's corner. The edge cells of the patch
 * get layers 0 and 1 at half weight each, and the inside gets layer 1 alone.
 */
using UnityEngine;
using System.Linq;

public class ChangeTerrainLocationRetry : MonoBehaviour {

    Terrain _myTerrain;

    public int _frameCount;

    int _modifyXSize = 42;
    int _modifyYsize = 42;

    void FixedUpdate() {
        _frameCount++;

        // The counter only grows, so this block runs a single time.
        if (_frameCount == 120) {
            Terrain terrain = Terrain.activeTerrain;
            TerrainData terrainData = terrain.terrainData;

            float[, ,] splatmapData = new float[terrainData.alphamapWidth, terrainData.alphamapHeight, terrainData.alphamapLayers];
            

            // World-space offsets are truncated to ints and used directly as alphamap coordinates.
            int actualY = (int)(transform.position.z - terrain.GetPosition().z);
            int actualX = (int)(transform.position.x - terrain.GetPosition().x);



            float[,,] newSplatmapData = terrainData.GetAlphamaps(actualX, actualY, _modifyXSize, _modifyYsize);

                for (int zUnit = 0; zUnit < _modifyYsize; zUnit++) {
                    float normalisedZ = (float)zUnit / (float)_modifyYsize;
                    for (int xUnit = 0; xUnit < _modifyXSize; xUnit++) {
                        float normalisedX = (float)xUnit / (float)_modifyXSize;

                        float[] splatWeights = new float[terrainData.alphamapLayers];
                    // Edge cells are those at index 0 or 41 on either axis. The terrain needs at
                    // least two layers, and any further layers keep weight 0.
                    if (xUnit < 1 || xUnit == _modifyXSize-1 || zUnit < 1 || zUnit == _modifyYsize - 1) {
                            splatWeights[0] = 0.5F;
                            splatWeights[1] = 0.5F;
                        } else {
                            splatWeights[0] = 0F;
                            splatWeights[1] = 1F;
                         }

                        
                        // Sum of all textures weights must add to 1, so calculate normalization factor from splatWeights
                        float z = splatWeights.Sum();

                        // Both cases already sum to 1 (0.5 + 0.5 and 0 + 1), so dividing by z
                        // leaves the weights unchanged.
                        for (int i = 0; i < terrainData.alphamapLayers; i++) {
                            splatWeights[i] /= z;

                            newSplatmapData[xUnit, zUnit, i] = splatWeights[i];
                        }
                    }
                }

            terrainData.SetAlphamaps(actualX, actualY, newSplatmapData);
        }

    
    }
}
