using UnityEngine;

/// <summary>
/// The keyboard half of the RTS camera. It drives the RtsCamera on the same object from input
/// axes, as RtsCameraMouse does from the mouse: "Horizontal" and "Vertical" pan (at FastMoveSpeed
/// while Modifier is held), "Rotate", "Tilt" and "Zoom" turn, tilt and zoom.
/// </summary>
[AddComponentMenu("Camera-Control/RtsCamera-Keys")]
public class RtsCameraKeys : MonoBehaviour
{
	public float MoveSpeed;
	public float FastMoveSpeed;
	public float RotateSpeed;
	public float TiltSpeed;
	public float ZoomSpeed;

	private RtsCamera _rtsCamera                        = null;

	protected void Start()
	{
		this._rtsCamera                                 = this.gameObject.GetComponent<RtsCamera>();
	}

	protected void Update()
	{
		var moveSpeed                                   = this.MoveSpeed;
		if(Input.GetAxisRaw("Modifier") > 0.0001f)
		{
			moveSpeed                                   = this.FastMoveSpeed;
		}

		var h                                           = Input.GetAxisRaw("Horizontal");
		var v                                           = Input.GetAxisRaw("Vertical");
		if(h != 0f || v != 0f)
		{
			// The camera drops moves while it follows something, so a key move ends the follow.
			if(this._rtsCamera.IsFollowing)
			{
				this._rtsCamera.EndFollow();
			}
			this._rtsCamera.AddToPosition(h * moveSpeed * Time.deltaTime, 0f, v * moveSpeed * Time.deltaTime);
		}

		this._rtsCamera.Rotation                        += Input.GetAxisRaw("Rotate") * this.RotateSpeed * Time.deltaTime;
		this._rtsCamera.Tilt                            += Input.GetAxisRaw("Tilt") * this.TiltSpeed * Time.deltaTime;
		this._rtsCamera.Distance                        -= Input.GetAxisRaw("Zoom") * this.ZoomSpeed * Time.deltaTime;
	}
}
