/*
 * Fades a hit effect's material alpha linearly from 1 to 0 over the time given to StartHitFX, then
 * destroys it; StartHitFX must run before Update, since it fetches the renderer.
 */
using UnityEngine;

public class FXVShieldHit : MonoBehaviour
{
	private MeshRenderer myRenderer;
	private float lifeTime = 0.5f;
	private float lifeStart = 0.5f;
	void Start ()
	{

	}

	void Update ()
	{
		lifeTime -= Time.deltaTime;
		var col = myRenderer.material.color;
		col.a = Mathf.Max (0, lifeTime / lifeStart);
		myRenderer.material.color = col;
		if(lifeTime<=0.0f)
		{
			DestroyObject(this.gameObject);
		}
	}
	
	public void StartHitFX(float time)
	{
		lifeTime=lifeStart=time;
		myRenderer = GetComponent<MeshRenderer> ();
		var col = myRenderer.material.color;
		col.a = 1;
		myRenderer.material.color = col;
	}
}
