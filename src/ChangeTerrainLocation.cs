/*
 * At start, reads the active terrain's whole splat alphamap, logs its width and height, and writes
 * the same weights back.
 */
using UnityEngine;

public class ChangeTerrainLocation : MonoBehaviour {

    Terrain _myTerrain;

	// Use this for initialization
	void Start () {
	
        Terrain terrain = Terrain.activeTerrain;
        TerrainData terrainData = terrain.terrainData;

        float[,,] splatmapData = new float[terrainData.alphamapWidth, terrainData.alphamapHeight, terrainData.alphamapLayers];
        float[,,] oldsplatmapData = terrainData.GetAlphamaps(0, 0, terrainData.alphamapWidth, terrainData.alphamapHeight);


        Debug.Log("terrainData.alphamapWidth " + terrainData.alphamapWidth);
        Debug.Log("terrainData.alphamapHeight " + terrainData.alphamapHeight);

        int actualY = (int)(transform.position.z - terrain.GetPosition().z);
        int actualX = (int)(transform.position.x - terrain.GetPosition().x);

        // Writing back the array just read, at offset (0,0), leaves every layer weight as it was.
        terrainData.SetAlphamaps(0,0,oldsplatmapData);

	}
}
