/*
 * Reads mouse input each frame and drives the RtsCamera on the same object. The scroll wheel
 * changes its Distance. Holding the "Mouse 3" button tilts and rotates it from mouse motion and
 * locks and hides the cursor. A cursor near the screen border moves it across the ground. Start
 * caches the RtsCamera, and Update does nothing until that is set. LateUpdate sets _orbitting from
 * the same button, and both methods tell the main camera's DragSelecter to hide its last used
 * ghost while that button is held.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/RtsCamera-Mouse")]
public class RtsCameraMouse: MonoBehaviour
{
	// Settings for MouseDrag movement.
	public KeyCode MouseOrbitButton;
	public bool AllowScreenEdgeMove;
	public bool ScreenEdgeMoveBreaksFollow;
	public int ScreenEdgeBorderWidth;
	public float MoveSpeed;
	public bool AllowPan;
	public bool PanBreaksFollow;
	public float PanSpeed;
	public KeyCode PanKey1                              = KeyCode.LeftShift;
	public KeyCode PanKey2                              = KeyCode.RightShift;
    public bool AllowRotate;
    public float RotateSpeed;
	public bool AllowTilt;
	public float TiltSpeed;
	public bool AllowZoom;
	public float ZoomSpeed;
	public string RotateInputAxis                       = "Mouse X";
	public string TiltInputAxis                         = "Mouse Y";
	public string ZoomInputAxis                         = "Mouse ScrollWheel";

	private Vector2 _cachedCursorPos                    = Vector2.zero;

	private RtsCamera _rtsCamera                        = null;

    public bool _orbitting                              = false;
	

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor, so these values become
	/// the inspector defaults.
	/// </summary>
	protected void Reset()
	{
		this.MouseOrbitButton                           = KeyCode.Mouse2;
		this.AllowScreenEdgeMove                        = true;
		this.ScreenEdgeMoveBreaksFollow                 = true;
		this.ScreenEdgeBorderWidth                      = 4;
		this.MoveSpeed                                  = 30f;
		this.AllowPan                                   = true;
		this.PanBreaksFollow                            = true;
		this.PanSpeed                                   = 50f;
		this.PanKey1                                    = KeyCode.LeftShift;
		this.PanKey2                                    = KeyCode.RightShift;
		this.RotateInputAxis                            = "Mouse X";
		this.AllowRotate                                = true;
		this.RotateSpeed                                = 360f;
		this.TiltInputAxis                              = "Mouse Y";
		this.AllowTilt                                  = true;
		this.TiltSpeed                                  = 200;
		this.ZoomInputAxis                              = "Mouse ScrollWheel";
		this.AllowZoom                                  = true;
		this.ZoomSpeed                                  = 500;
	}
	

	protected void Start()
	{
		this._rtsCamera                                 = this.gameObject.GetComponent<RtsCamera>();
	}

    /// <summary>
    /// LateUpdate runs after every Update, so scripts that read _orbitting in their Update see the
    /// value from the previous frame.
    /// </summary>
    void LateUpdate()
    {
		if(Input.GetButton("Mouse 3"))
        {
			Camera.main.transform.GetComponent<DragSelecter>().VisuallyDisableLastUsedGhost();
            _orbitting = true;
        }
		else
        {
            _orbitting = false;
        }
    }

	protected void Update()
	{
        if(this._rtsCamera == null) return;

		if(this.AllowZoom)
		{
			// Raw scroll delta: positive wheel input lowers Distance. With i = 0.1, ZoomSpeed 500
			// and deltaTime 0.02, Distance drops by 1, or by 4 while the "Modifier" axis is above
			// zero.
			var i                                   = Input.GetAxisRaw(this.ZoomInputAxis);
			
			if(Input.GetAxisRaw("Modifier") > 0.0001f)
			{
            	this._rtsCamera.Distance                -= i * this.ZoomSpeed * Time.deltaTime * 4f;
			}
			else
			{
            	this._rtsCamera.Distance                -= i * this.ZoomSpeed * Time.deltaTime;
			}
		}

		// Orbiting is tied to the "Mouse 3" input button, not to MouseOrbitButton.
		if(Input.GetButton("Mouse 3"))
		{
			if(this.AllowTilt)
			{
				var i                               = Input.GetAxisRaw(this.TiltInputAxis);
				this._rtsCamera.Tilt                -= i * this.TiltSpeed * Time.deltaTime;
			}
			
			if(this.AllowRotate)
			{
				var i                               = Input.GetAxisRaw(this.RotateInputAxis);
				this._rtsCamera.Rotation            += i * this.RotateSpeed * Time.deltaTime;
			}
			
			// Locking keeps the cursor inside the window while the mouse axes keep reporting
			// motion for tilt and rotation.
			Cursor.lockState                        = CursorLockMode.Locked;
			Cursor.visible                          = false;
			Camera.main.transform.GetComponent<DragSelecter>().VisuallyDisableLastUsedGhost();
		}
		else
		{
			// The cursor comes back only if it was hidden and DragSelecter is not rendering all
			// factory interiors. While that flag is set, the cursor stays hidden and locked after
			// orbiting ends.
			if(Cursor.visible == false && !Camera.main.transform.GetComponent<DragSelecter>()._currentlyRenderingAllFactoryInteriors)
			{
				Cursor.visible                      = true;
				Cursor.lockState                    = CursorLockMode.None;
			}
			
			this._cachedCursorPos                   = Input.mousePosition;
		}

        if(this.AllowScreenEdgeMove)
        {
            // Edge movement runs when the camera is not following a target, or when it may break
            // the follow.
            if(!this._rtsCamera.IsFollowing || this.ScreenEdgeMoveBreaksFollow)
            {
                if(!Input.GetButton("Mouse 3"))
                {
                    // MoveSpeed is overwritten here every frame from RtsCameraKeys, so its
                    // inspector value does not set the edge speed.
                    if(Input.GetAxisRaw("Modifier") > 0.0001f)
                    {
                        this.MoveSpeed = Camera.main.transform.GetComponent<RtsCameraKeys>().FastMoveSpeed;
                    }
                    else
                    {
                        this.MoveSpeed = Camera.main.transform.GetComponent<RtsCameraKeys>().MoveSpeed;
                    }

                    var resetFollow                 = false;
                    
                    // The if/else allows one vertical direction per frame. The top edge adds +z
                    // and the bottom edge adds -z. With a height of 1080 and a border of 4, y
                    // above 1076 counts as the top.
                    if(Input.mousePosition.y > Screen.height - this.ScreenEdgeBorderWidth)
                    {
                        resetFollow                 = true;
                        this._rtsCamera.AddToPosition(0f, 0f, this.MoveSpeed * Time.deltaTime);
                    }
                    else if(Input.mousePosition.y < this.ScreenEdgeBorderWidth)
                    {
                        resetFollow                 = true;
                        this._rtsCamera.AddToPosition(0f, 0f, -1 * this.MoveSpeed * Time.deltaTime);
                    }
                    
                    
                    // Horizontal edges are checked on their own, so a corner moves the camera on
                    // both axes in one frame.
                    if(Input.mousePosition.x > Screen.width - this.ScreenEdgeBorderWidth)
                    {
                        resetFollow                 = true;
                        this._rtsCamera.AddToPosition(this.MoveSpeed * Time.deltaTime, 0f, 0f);
                    }
                    else if(Input.mousePosition.x < this.ScreenEdgeBorderWidth)
                    {
                        resetFollow                 = true;
                        this._rtsCamera.AddToPosition(-1 * this.MoveSpeed * Time.deltaTime, 0f, 0f);
                    }
                    

                    // The follow ends only when an edge actually moved the camera this frame.
                    if(resetFollow && this._rtsCamera.IsFollowing && this.ScreenEdgeMoveBreaksFollow)
                    {
                        this._rtsCamera.EndFollow();
                    }
                }
            }
        }
	}
}
