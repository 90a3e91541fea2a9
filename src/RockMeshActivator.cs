/*
 * Registers itself with every SceneLoader on objects tagged SaveLoader. Each frame it then
 * detaches its first child to the scene root and activates it, so children are released one per
 * frame, and it destroys itself once none remain.
 */
using UnityEngine;

public class RockMeshActivator : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameObject[] loaderList = GameObject.FindGameObjectsWithTag("SaveLoader");
		foreach(GameObject loader in loaderList)
		{
			SceneLoader loadScript = loader.GetComponent<SceneLoader>();
			if(loadScript != null)
			{
				loadScript._rockMeshActivatorList.Add(transform.gameObject);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(transform.childCount > 0)
		{
			Transform chTrans = transform.GetChild(0);
			chTrans.SetParent(null);
			chTrans.gameObject.SetActive(true);
		}
		else
		{
			Destroy(transform.gameObject);
		}
	}
}
