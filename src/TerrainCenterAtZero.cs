/*
 * Each frame, in edit mode too, recentres the attached terrain's footprint on the world origin.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class TerrainCenterAtZero : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        var terrain = transform.GetComponent<Terrain>();
        Vector3 diff = terrain.terrainData.size;
        // A fixed height of 10 puts the terrain's base at y = -5.
        diff = new Vector3(diff.x, 10f, diff.z);
        terrain.transform.position = -diff / 2f;
    }
}
