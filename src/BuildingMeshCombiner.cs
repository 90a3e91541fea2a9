/*
 * Merges the meshes of this object's children into one mesh on its own MeshFilter and hides the
 * child renderers. The result takes the first child's material and the configured shadow mode.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class BuildingMeshCombiner : MonoBehaviour
{
    public FactoryBuilding _myBuilding;
    public Material _forcedMaterial;
    public bool _castShadows = true;
    public ShadowCastingMode _shadowCastingMode = ShadowCastingMode.On;
    
    public void CombineMesh()
    {
        if (transform.childCount > 0)
        {
            // The object is moved to the origin with no rotation while meshes are gathered, so
            // each child's localToWorldMatrix is just its offset from this object. The transform
            // is restored afterwards; otherwise the combined mesh would carry this transform
            // twice.
            Quaternion oldRot = transform.rotation;
            Vector3 oldPos = transform.position;
            transform.rotation = Quaternion.identity;
            transform.position = Vector3.zero;

            MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
            CombineInstance[] combine = new CombineInstance[filters.Length];
            int i = 0;

            // Requires the first child to have a MeshRenderer, whose material becomes the combined
            // mesh's material.
            Material tempMat = transform.GetChild(0).GetComponent<MeshRenderer>().material;
            Color colorCache = tempMat.color;

            tempMat.color = colorCache;

            while (i < filters.Length)
            {
                // GetComponentsInChildren also returns this object's own filter, which is skipped
                // here.
                if (filters[i].transform != transform)
                {
                    combine[i].mesh = filters[i].sharedMesh;
                    combine[i].transform = filters[i].transform.localToWorldMatrix;
                    filters[i].transform.GetComponent<Renderer>().enabled = false;
                }

                i++;
            }
            transform.GetComponent<MeshFilter>().mesh = new Mesh();
            transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);

            transform.GetComponent<MeshRenderer>().material = tempMat;
            transform.GetComponent<MeshRenderer>().material.SetColor("_Color", colorCache);
            transform.GetComponent<MeshRenderer>().shadowCastingMode = _shadowCastingMode;

            transform.rotation = oldRot;
            transform.position = oldPos;
        }
    }
}
