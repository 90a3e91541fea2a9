/*
 * Counts down a lifetime and deactivates its GameObject when the time runs out, then restarts the
 * countdown at _lifeTimeTotal. UpdateBehavior must be called by other code, because the class has
 * no Update of its own.
 */
using UnityEngine;

public class BoxParticleLifeTime : MonoBehaviour {

    public int _lastUsedID;
    public BasicContainerStandalone _controllingContainer;
    public BackupParticleLifeTimeComputer _controllingBackup;
    public ParticleSystem _myParticleSystem;

	public float _lifeTimeTotal = 0.5f, _lifeTimeCurrent = 0f;

	public bool _destroyMeOnCompletion = false;
    public bool _shouldDisableParticle = false;

    public void SetLifeTimeTotal(float value){
		_lifeTimeTotal = value;
	}

	public void UpdateBehavior(){
        // Starting at 0, the first call goes below zero and deactivates the object at once.
        _lifeTimeCurrent -= Time.deltaTime;
        if (_lifeTimeCurrent < 0f) {
            _lifeTimeCurrent = _lifeTimeTotal;
            this.gameObject.SetActive(false);
		}
	}

    private void OnDisable()
    {
        if(_shouldDisableParticle)
        {
            this.transform.gameObject.SetActive(false);
        }
    }
}
