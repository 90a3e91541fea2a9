/*
 * Steps one farm plot through a list of growth-stage meshes and fills the BasicContainerStandalone
 * on the same object when the last stage is reached. At Start it registers with a FarmManager
 * under the main camera. _incrementStage is the current stage. _incrementStageCache is the index
 * of the mesh shown, or the stage count while the animation object shows instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Farm : MonoBehaviour {
    public List<WaterPipe> _myPipe = new List<WaterPipe>( );
    public bool _isOn = true;
    public int _productionAmount = 4;
    public List<MeshRenderer> _growthStages = new List<MeshRenderer>( );
    public GameObject _attachedGreenhouse;
    public bool _greenFarm = true;
    private BasicContainerStandalone _myContainer;
    public FarmManager _myManager;

    public Animation _myAnimation;
    public Renderer _myRenderer;
    public int _incrementStage;
    public int _incrementStageCache;
    public TrainMesh _myDirtPlane;
    public AudioSource _myAudioSource;

    /// <summary>
    /// True as soon as any pipe in _myPipe reports an active water connection; false for an empty
    /// list.
    /// </summary>
    public bool AttachedWater ( ) {
        foreach ( WaterPipe pipe in _myPipe ) {
            if ( pipe.DetermineWaterConnectionActive( ) ) {
                return true;
            }
        }
        return false;
    }

    void Start ( ) {
        _myContainer = transform.GetComponent<BasicContainerStandalone>( );
        _myContainer._farmContainer = true;
        if ( _greenFarm ) {
            // Green farms use main camera child 1 and others child 0; the chosen child must hold a
            // FarmManager.
            _myManager = Camera.main.transform.GetChild( 1 ).GetComponent<FarmManager>( );
            _myManager.AssignManager( this );
        } else {
            _myManager = Camera.main.transform.GetChild( 0 ).GetComponent<FarmManager>( );
            _myManager.AssignManager( this );
        }
        if ( _myDirtPlane != null ) {
            _myDirtPlane.RegisterMesh( );
        }
    }

    /// <summary>
    /// Shows the mesh for value, hiding the mesh named by the cache or else the animation object. A
    /// value at or past the count just shows the animation and hides nothing. Neither stage counter
    /// changes.
    /// </summary>
    public void TurnOnAppropriateMesh ( int value ) {
        if ( value < _growthStages.Count ) {
            if ( _incrementStageCache < _growthStages.Count ) {
                _growthStages[_incrementStageCache].enabled = false;
            } else {
                _myAnimation.gameObject.SetActive( false );
            }
            _growthStages[value].enabled = true;
        } else {
            _myAnimation.gameObject.SetActive( true );
        }
    }

    /// <summary>
    /// With 3 stages, calls move stage 0 to 1 and 1 to 2, and the call at stage 2 produces output
    /// and resets. Nothing happens while _isOn is false.
    /// </summary>
    public void IncrementGrowthStage ( int increaseAmount, int containerMax ) {
        if ( _isOn ) {
            if ( _incrementStage == _growthStages.Count - 1 ) {
                CreateOutput( increaseAmount, containerMax );
                PlayAnimation( );
            } else {
                if ( _incrementStageCache < _growthStages.Count ) {
                    _growthStages[_incrementStageCache].enabled = false;
                } else {
                    _myAnimation.gameObject.SetActive( false );
                }
                _incrementStage++;
                _incrementStageCache = _incrementStage;
                _growthStages[_incrementStage].enabled = true;
            }
        }
    }

    /// <summary>
    /// When visible, stage resets to 0 with the cache at the count, so the next increment hides the
    /// animation and shows the stage 1 mesh, and the stage 0 mesh never appears. Off-screen, the
    /// plot resets straight to the stage 0 mesh.
    /// </summary>
    public void PlayAnimation ( ) {
        if ( _myRenderer.isVisible ) {
            _growthStages[_incrementStageCache].enabled = false;
            _myAnimation.gameObject.SetActive( true );
            _myAnimation.Play( );
            _incrementStage = 0;
            _incrementStageCache = _growthStages.Count;
            if ( _myAnimation.gameObject.activeInHierarchy ) {
                _myAudioSource.Play( );
            }
        } else {
            _growthStages[_incrementStageCache].enabled = false;
            _incrementStage = 0;
            _incrementStageCache = 0;
            _growthStages[_incrementStage].enabled = true;
        }
    }

    /// <summary>
    /// Raises capacity to containerMax if lower, then adds only while below capacity, clamped to
    /// it. With capacity 10, 8 items plus 4 gives 10.
    /// </summary>
    public void CreateOutput ( int increaseAmount, int containerMax ) {
        if ( _myContainer._maxItemAmount < containerMax ) {
            _myContainer._maxItemAmount = containerMax;
        }
        if ( _myContainer._itemAmount < _myContainer._maxItemAmount ) {
            _myContainer._ItemAmount = Mathf.Clamp( _myContainer._ItemAmount + increaseAmount, 0, _myContainer._maxItemAmount );
        }
    }

    /// <summary>
    /// Destroys the entire GameObject holding the audio source, not just the component.
    /// </summary>
    void OnDestroy ( ) {
        if ( _myDirtPlane != null ) {
            _myDirtPlane.DestroyMe( );
        }
        if ( _myAudioSource != null ) {
            Destroy( _myAudioSource.transform.gameObject );
        }
    }
}
