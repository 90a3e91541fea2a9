/*
 * Pools particle-effect puffs for building and robot events and replays them at requested ground
 * positions. Start instantiates fixed-size pools from the prefab fields. It gives the exterior
 * pools the outdoor start colour and, on snow levels, whitens their colour-over-lifetime keys
 * through TurnOffColorChangingOverLifeTime, then sets _completeSetup. SetPuff maps a requester
 * string, and for some types the inside flag, to one pool. It advances a cursor, moves the chosen
 * pooled object to (x, 0, z), orients it for some types and calls Play on its particle system.
 * Every request type except SmallSquare advances the single shared _generalCount, while
 * SmallSquare keeps separate inside and outside cursors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start builds the pools once, and other components trigger puffs by calling SetPuff. The public
/// fields are serialized by Unity, so they can be assigned in the inspector. Each of the 24 prefabs
/// feeds exactly one pool list below, although several request types share a pool.
/// </summary>
public class PuffManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Source prefabs, each instantiated only in Start. SetPuff reads a ParticleReference component
    /// from every instance, interior ones included, and uses its _myParticle as a particle system,
    /// so each prefab needs that component.
    /// </summary>
    public GameObject _puffContainerBigExtPrefab;
    public GameObject _puffContainerSmallExtPrefab;
    public GameObject _puffDroneBayPrefab;
    public GameObject _puffFactoryPrefab;
    public GameObject _puffFarmPrefab;
    /// <summary>
    /// The Int prefabs (BigInt, SmallInt, CrateMakerInt, RefinerCombinerInt, SmallSquareInt,
    /// TransferTubeLongInt, SmallSquareRobotInt) are instantiated without the outdoor start colour
    /// or the snow whitening, so their puffs keep the prefab's own look.
    /// </summary>
    public GameObject _puffContainerBigIntPrefab;
    public GameObject _puffContainerSmallIntPrefab;
    public GameObject _puffMiningRigPrefab;
    public GameObject _puffOilRigPrefab;
    public GameObject _puffPowerStationPrefab;
    /// <summary>
    /// Both ResearchBay and WaterReservoir requests draw from the one pool built from this prefab.
    /// </summary>
    public GameObject _puffResearchBayWaterReservoirPrefab;
    public GameObject _puffRocketPrefab;
    public GameObject _puffTrainSiloPrefab;
    public GameObject _puffTunnelPrefab;
    public GameObject _puffCrateMakerExtPrefab;
    public GameObject _puffCrateMakerIntPrefab;
    /// <summary>
    /// Serves both Refiner and Combiner requests. Only Refiner requests apply the caller's
    /// rotation.
    /// </summary>
    public GameObject _puffRefinerCombinerIntPrefab;
    public GameObject _puffSmallSquareIntPrefab;
    public GameObject _puffTransferTubeLongIntPrefab;
    public GameObject _puffPowerPolePrefab;
    public GameObject _puffSmallSquareExtPrefab;
    public GameObject _puffTransferTubeLongExtPrefab;
    public GameObject _puffSmallSquareRobotExtPrefab;
    /// <summary>
    /// Feeds _puffSmallSquareRobotInstance, the list used for inside Robot requests, whose name has
    /// no Int suffix.
    /// </summary>
    public GameObject _puffSmallSquareRobotIntPrefab;

    /// <summary>
    /// Pools of live instances, filled once in Start and never grown or shrunk afterwards; SetPuff
    /// only indexes into them. Most hold 10 objects, while the SmallSquare inside and outside lists
    /// and the inside TransferTubeLong list hold 30.
    /// </summary>
    private List<GameObject> _puffContainerBigExtInstance = new List<GameObject>();
    private List<GameObject> _puffContainerSmallExtInstance = new List<GameObject>();
    private List<GameObject> _puffDroneBayInstance = new List<GameObject>();
    private List<GameObject> _puffFactoryInstance = new List<GameObject>();
    private List<GameObject> _puffFarmInstance = new List<GameObject>();
    private List<GameObject> _puffContainerBigIntInstance = new List<GameObject>();
    private List<GameObject> _puffContainerSmallIntInstance = new List<GameObject>();
    private List<GameObject> _puffMiningRigInstance = new List<GameObject>();
    private List<GameObject> _puffOilRigInstance = new List<GameObject>();
    private List<GameObject> _puffPowerStationInstance = new List<GameObject>();
    private List<GameObject> _puffResearchBayWaterReservoirInstance = new List<GameObject>();
    private List<GameObject> _puffRocketInstance = new List<GameObject>();
    private List<GameObject> _puffTrainSiloInstance = new List<GameObject>();
    private List<GameObject> _puffTunnelInstance = new List<GameObject>();
    private List<GameObject> _puffCrateMakerExtInstance = new List<GameObject>();
    private List<GameObject> _puffCrateMakerIntInstance = new List<GameObject>();
    private List<GameObject> _puffRefinerCombinerIntInstance = new List<GameObject>();
    private List<GameObject> _puffSmallSquareIntInstanceList = new List<GameObject>();
    private List<GameObject> _puffTransferTubeLongIntInstance = new List<GameObject>();
    private List<GameObject> _puffPowerPoleInstance = new List<GameObject>();
    private List<GameObject> _puffSmallSquareExtInstanceList = new List<GameObject>();
    private List<GameObject> _puffTransferTubeLongExtInstance = new List<GameObject>();
    private List<GameObject> _puffSmallSquareRobotInstance = new List<GameObject>();
    private List<GameObject> _puffSmallSquareRobotExtInstance = new List<GameObject>();
    /// <summary>
    /// Cursors for the two SmallSquare pools only, each advanced independently of _generalCount and
    /// of each other. Both start at 0 and are incremented before use, so the first SmallSquare puff
    /// on each side uses index 1.
    /// </summary>
    private int _smallSquareIntCount = 0;
    private int _smallSquareExtCount = 0;
    /// <summary>
    /// Set only at the end of Start. Until then SetPuff returns at once, so requests that arrive
    /// before the pools exist are dropped, not queued.
    /// </summary>
    private bool _completeSetup = false;
    /// <summary>
    /// One cursor shared by every request type except SmallSquare. It is incremented before use and
    /// reset to 0 once it reaches the chosen pool's Count, so a value left by a larger pool wraps
    /// at once on a smaller one. For example, an inside TransferTubeLong leaves it at 15, a Farm
    /// request then makes it 16, which is at least 10, so Farm plays index 0.
    /// </summary>
    private int _generalCount = 0;
    /// <summary>
    /// Start colour written into every exterior instance's main module in Start, while interior
    /// pools keep their prefab colour. It is copied in only then, so changing this field later does
    /// not affect puffs already pooled.
    /// </summary>
    public Color _outsidePuffColor;
    /// <summary>
    /// Read only by TurnOffColorChangingOverLifeTime, which runs only during Start. It must
    /// therefore be set before Start runs, and toggling it afterwards changes nothing.
    /// </summary>
    public bool _isSnowLevel;

    /// <summary>
    /// Called in Start for each exterior puff, after its start colour is set, and does nothing when
    /// _isSnowLevel is false. Otherwise it keeps the colour-over-lifetime gradient's key times but
    /// makes every colour key white, so the lifetime gradient no longer tints the start colour.
    /// Alpha keys are left untouched, so any fade on the prefab still applies.
    /// </summary>
    void TurnOffColorChangingOverLifeTime(GameObject go)
    {
        //if this is snow level, we need to make sure we dont change the color of the snow!
        if (_isSnowLevel)
        {
            //create some new gradients that are white
            GradientColorKey[] colorKeyMax = new GradientColorKey[go.GetComponent<ParticleReference>()._myParticle.colorOverLifetime.color.gradientMax.colorKeys.Length];
            GradientColorKey[] alphaKeyMax = new GradientColorKey[go.GetComponent<ParticleReference>()._myParticle.colorOverLifetime.color.gradientMax.alphaKeys.Length];

            // Write position into colorKeyMax. It advances once per key in the same gradientMax
            // key list that sized the array, so every slot is filled exactly once.
            int index = 0;
            // Only gradientMax's keys are read. Their count and times therefore decide the keys
            // that all three gradients receive below, whatever keys min and the single gradient
            // had before.
            foreach (GradientColorKey key in go.GetComponent<ParticleReference>()._myParticle.colorOverLifetime.color.gradientMax.colorKeys)
            {
                // GradientColorKey is a struct, so the loop variable is a copy that cannot be
                // assigned directly. Copying it into tempKey keeps the original key's time and
                // replaces only its colour. Example: keys (red, 0) and (grey, 1) become (white, 0)
                // and (white, 1).
                GradientColorKey tempKey = key;
                tempKey.color = Color.white;
                colorKeyMax[index] = tempKey;
                index++;
            }

            foreach (GradientColorKey key in go.GetComponent<ParticleReference>()._myParticle.colorOverLifetime.color.gradientMin.colorKeys)
            {

            }

            foreach (GradientColorKey key in go.GetComponent<ParticleReference>()._myParticle.colorOverLifetime.color.gradient.colorKeys)
            {

            }

            //apply the white keys to max, min and gradient
            var colorModule = go.GetComponent<ParticleReference>()._myParticle.colorOverLifetime;
            // MinMaxGradient is a struct, so this is a copy. It is edited below and assigned back
            // through the module, which is itself a struct that refers to the particle system.
            ParticleSystem.MinMaxGradient lifetimeColor = colorModule.color;
            lifetimeColor.gradientMax.colorKeys = colorKeyMax;
            // Min and the single gradient get the same array as max, so whichever gradient the
            // module uses shows the same white keys, with max's key times and count.
            lifetimeColor.gradientMin.colorKeys = colorKeyMax;
            lifetimeColor.gradient.colorKeys = colorKeyMax;
            // Writes the edited MinMaxGradient copy back through the module so the particle system
            // uses it.
            colorModule.color = lifetimeColor;
        }
    }

    /// <summary>
    /// Unity calls Start once, before this component's first frame update. Each loop fills one pool
    /// from an empty list up to its fixed size, so it runs exactly that many times. All instances
    /// start at the world origin with their prefab's rotation and stay there until SetPuff moves
    /// them.
    /// </summary>
    void Start()
    {

        // Shared spawn point for every pooled instance. SetPuff replaces it on each use.
        Vector3 newPos = new Vector3(0, 0, 0);
        while(_puffContainerBigExtInstance.Count < 10)
        {
            // Uses the prefab's own rotation, so an exterior puff that SetPuff never rotates, such
            // as ContainerBig, Farm or Rocket, keeps the orientation authored on the prefab for
            // its whole life.
            GameObject newPuff = Instantiate(_puffContainerBigExtPrefab, newPos, _puffContainerBigExtPrefab.transform.rotation);
            // main is a module struct that refers back to this instance's particle system, so
            // setting startColor through the local variable changes the instance, not the prefab.
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            _puffContainerBigExtInstance.Add(newPuff);
            // Runs after the start colour is set. The snow treatment edits only the
            // colour-over-lifetime module, so the start colour set above remains.
            TurnOffColorChangingOverLifeTime(newPuff);
        }

        while (_puffContainerSmallExtInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffContainerSmallExtPrefab, newPos, _puffContainerSmallExtPrefab.transform.rotation);
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            _puffContainerSmallExtInstance.Add(newPuff);
            TurnOffColorChangingOverLifeTime(newPuff);
        }

        while (_puffDroneBayInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffDroneBayPrefab, newPos, _puffDroneBayPrefab.transform.rotation);
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            _puffDroneBayInstance.Add(newPuff);
            TurnOffColorChangingOverLifeTime(newPuff);
        }

        while (_puffFactoryInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffFactoryPrefab, newPos, _puffFactoryPrefab.transform.rotation);
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            _puffFactoryInstance.Add(newPuff);
            TurnOffColorChangingOverLifeTime(newPuff);
        }

        while (_puffFarmInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffFarmPrefab, newPos, _puffFarmPrefab.transform.rotation);
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            _puffFarmInstance.Add(newPuff);
            TurnOffColorChangingOverLifeTime(newPuff);
        }

        // Interior pool: there is no start-colour change and no snow whitening, so these puffs
        // look exactly like their prefab.
        while (_puffContainerBigIntInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffContainerBigIntPrefab, newPos, _puffContainerBigIntPrefab.transform.rotation);
            _puffContainerBigIntInstance.Add(newPuff);
        }

        while (_puffContainerSmallIntInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffContainerSmallIntPrefab, newPos, _puffContainerSmallIntPrefab.transform.rotation);
            _puffContainerSmallIntInstance.Add(newPuff);
        }

        while (_puffMiningRigInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffMiningRigPrefab, newPos, _puffMiningRigPrefab.transform.rotation);
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            _puffMiningRigInstance.Add(newPuff);
            TurnOffColorChangingOverLifeTime(newPuff);
        }

        while (_puffOilRigInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffOilRigPrefab, newPos, _puffOilRigPrefab.transform.rotation);
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            _puffOilRigInstance.Add(newPuff);
            TurnOffColorChangingOverLifeTime(newPuff);
        }

        while (_puffPowerStationInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffPowerStationPrefab, newPos, _puffPowerStationPrefab.transform.rotation);
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            _puffPowerStationInstance.Add(newPuff);
            TurnOffColorChangingOverLifeTime(newPuff);
        }

        while (_puffResearchBayWaterReservoirInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffResearchBayWaterReservoirPrefab, newPos, _puffResearchBayWaterReservoirPrefab.transform.rotation);
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            _puffResearchBayWaterReservoirInstance.Add(newPuff);
            TurnOffColorChangingOverLifeTime(newPuff);
        }

        while (_puffRocketInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffRocketPrefab, newPos, _puffRocketPrefab.transform.rotation);
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            _puffRocketInstance.Add(newPuff);
            TurnOffColorChangingOverLifeTime(newPuff);
        }

        while (_puffTrainSiloInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffTrainSiloPrefab, newPos, _puffTrainSiloPrefab.transform.rotation);
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            _puffTrainSiloInstance.Add(newPuff);
            TurnOffColorChangingOverLifeTime(newPuff);
        }

        while (_puffTunnelInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffTunnelPrefab, newPos, _puffTunnelPrefab.transform.rotation);
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            _puffTunnelInstance.Add(newPuff);
            TurnOffColorChangingOverLifeTime(newPuff);
        }

        while (_puffCrateMakerExtInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffCrateMakerExtPrefab, newPos, _puffCrateMakerExtPrefab.transform.rotation);
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            _puffCrateMakerExtInstance.Add(newPuff);
            TurnOffColorChangingOverLifeTime(newPuff);
        }

        while (_puffCrateMakerIntInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffCrateMakerIntPrefab, newPos, _puffCrateMakerIntPrefab.transform.rotation);
            _puffCrateMakerIntInstance.Add(newPuff);
        }

        while (_puffRefinerCombinerIntInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffRefinerCombinerIntPrefab, newPos, _puffRefinerCombinerIntPrefab.transform.rotation);
            _puffRefinerCombinerIntInstance.Add(newPuff);
        }

        // One of the 30-entry pools. SetPuff walks it with _smallSquareIntCount rather than
        // _generalCount.
        while (_puffSmallSquareIntInstanceList.Count < 30)
        {
            _puffSmallSquareIntInstanceList.Add(Instantiate(_puffSmallSquareIntPrefab, newPos, _puffSmallSquareIntPrefab.transform.rotation));
            
        }

        // Exterior 30-entry SmallSquare pool, walked by _smallSquareExtCount. Unlike the other
        // exterior loops, it adds the instance before colouring it. The result is the same because
        // the list holds a reference to the same GameObject.
        while (_puffSmallSquareExtInstanceList.Count < 30)
        {
            GameObject newPuff = Instantiate(_puffSmallSquareExtPrefab, newPos, _puffSmallSquareExtPrefab.transform.rotation);
            _puffSmallSquareExtInstanceList.Add(newPuff);
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            TurnOffColorChangingOverLifeTime(newPuff);
        }
        
        while (_puffPowerPoleInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffPowerPolePrefab, newPos, _puffPowerPolePrefab.transform.rotation);
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            _puffPowerPoleInstance.Add(newPuff);
            TurnOffColorChangingOverLifeTime(newPuff);
        }

        while (_puffTransferTubeLongExtInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffTransferTubeLongExtPrefab, newPos, _puffTransferTubeLongExtPrefab.transform.rotation);
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            _puffTransferTubeLongExtInstance.Add(newPuff);
            TurnOffColorChangingOverLifeTime(newPuff);
        }

        // Interior 30-entry pool for inside TransferTubeLong requests. It is the only 30-entry
        // pool on _generalCount, so it is the one that can carry the shared cursor past 9 and
        // force an early wrap on the next request for a 10-entry pool.
        while (_puffTransferTubeLongIntInstance.Count < 30)
        {
            _puffTransferTubeLongIntInstance.Add(Instantiate(_puffTransferTubeLongIntPrefab, newPos, _puffTransferTubeLongIntPrefab.transform.rotation));
        }

        // This pool serves inside robot requests. Like the other indoor pools, its puffs keep the
        // prefab's own colours.
        while(_puffSmallSquareRobotInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffSmallSquareRobotIntPrefab, newPos, _puffSmallSquareRobotIntPrefab.transform.rotation);
            _puffSmallSquareRobotInstance.Add(newPuff);
        }

        // This pool serves outside robot requests. Its puffs take the outdoor start colour and
        // are whitened on snow levels.
        while (_puffSmallSquareRobotExtInstance.Count < 10)
        {
            GameObject newPuff = Instantiate(_puffSmallSquareRobotExtPrefab, newPos, _puffSmallSquareRobotExtPrefab.transform.rotation);
            var main = newPuff.GetComponent<ParticleReference>()._myParticle.main;
            main.startColor = _outsidePuffColor;
            _puffSmallSquareRobotExtInstance.Add(newPuff);
            TurnOffColorChangingOverLifeTime(newPuff);
        }
        // Marks the pools ready. It comes last so SetPuff cannot index a list that is still being
        // filled, and nothing resets it afterwards.
        _completeSetup = true;
    }

    /// <summary>
    /// Plays one pooled puff for a requester. requesterType picks the pool by exact, case-sensitive
    /// string match, and an unmatched string does nothing. The puff is placed at (x, 0, z), so its
    /// height is always 0. rot is used only by Robot, DroneBay, OilRig, Tunnel, Refiner and
    /// TransferTubeLong. inside is used only by Robot, ContainerBig, ContainerSmall, CrateMaker,
    /// SmallSquare and TransferTubeLong. The factory dimensions are used only by Factory.
    /// </summary>
    public void SetPuff(string requesterType, float x, float z, Quaternion rot, bool inside = false, float factoryDimensionX = 0, float factoryDimensionZ = 0)
    {
        // Before Start finishes, every pool is still empty, so calls made that early are
        // discarded.
        if (!_completeSetup)
        {
            return;
        }
        switch (requesterType)
        {
            // Robot and the cases after it follow one pattern: increment _generalCount, wrap to 0
            // once it reaches the selected pool's Count, then place and play that slot. The two
            // branches of each if do the same work, except that the first resets the cursor.
            // Example with a 10-entry pool and the cursor at 8: this call plays slot 9, the next
            // plays slot 0, and the one after that plays slot 1.
            case "Robot":
                // Incremented before any branch, so every request, including one that wraps,
                // consumes one step of the sequence that the next request of any type continues
                // from.
                _generalCount += 1;
                // inside chooses between the interior robot pool and the exterior one. Both have
                // 10 entries, so the wrap point is the same either way.
                if (inside)
                {
                    if (_generalCount >= _puffSmallSquareRobotInstance.Count) //cycle back round
                    {
                        // The reset happens before the slot is used, so slot 0 is played on the
                        // wrap call itself and Count is never used as an index.
                        _generalCount = 0;
                        // Both branches set the rotation for inside robots, as for outside ones.
                        _puffSmallSquareRobotInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffSmallSquareRobotInstance[_generalCount].transform.rotation = rot; 
                        _puffSmallSquareRobotInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                    else
                    {
                        _puffSmallSquareRobotInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffSmallSquareRobotInstance[_generalCount].transform.rotation = rot;
                        _puffSmallSquareRobotInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                }
                else
                {
                    if (_generalCount >= _puffSmallSquareRobotExtInstance.Count) //cycle back round
                    {
                        _generalCount = 0;
                        _puffSmallSquareRobotExtInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffSmallSquareRobotExtInstance[_generalCount].transform.rotation = rot;
                        _puffSmallSquareRobotExtInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                    else
                    {
                        _puffSmallSquareRobotExtInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffSmallSquareRobotExtInstance[_generalCount].transform.rotation = rot;
                        _puffSmallSquareRobotExtInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                }
                break;


            // Container requests set position only, so interior and exterior puffs keep the
            // rotation of their prefab.
            case "ContainerBig":
                _generalCount += 1;
                if (inside)
                {
                    if (_generalCount >= _puffContainerBigIntInstance.Count) //cycle back round
                    {
                        _generalCount = 0;
                        _puffContainerBigIntInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffContainerBigIntInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                    else
                    {
                        _puffContainerBigIntInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffContainerBigIntInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                }
                else
                {
                    if (_generalCount >= _puffContainerBigExtInstance.Count) //cycle back round
                    {
                        _generalCount = 0;
                        _puffContainerBigExtInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffContainerBigExtInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                    else
                    {
                        _puffContainerBigExtInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffContainerBigExtInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                }
                break;

            // Same pattern as ContainerBig, using the small interior and exterior pools and
            // setting position only.
            case "ContainerSmall":
                _generalCount += 1;
                if (inside)
                {
                    if (_generalCount >= _puffContainerSmallIntInstance.Count) //cycle back round
                    {
                        _generalCount = 0;
                        _puffContainerSmallIntInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffContainerSmallIntInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                    else
                    {
                        _puffContainerSmallIntInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffContainerSmallIntInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                }
                else
                {
                    if (_generalCount >= _puffContainerSmallExtInstance.Count) //cycle back round
                    {
                        _generalCount = 0;
                        _puffContainerSmallExtInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffContainerSmallExtInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                    else
                    {
                        _puffContainerSmallExtInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffContainerSmallExtInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                }
                break;

            // DroneBay has a single pool and ignores inside.
            case "DroneBay":
                _generalCount += 1;
                if (_generalCount >= _puffDroneBayInstance.Count) //cycle back round
                {
                    _generalCount = 0;
                    _puffDroneBayInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffDroneBayInstance[_generalCount].transform.rotation = rot;
                    // Pivoting about the object's own position leaves it at (x, 0, z) and only
                    // tilts it -90 degrees about its local right axis. Because rot has already
                    // been applied, the tilt is relative to the requester's orientation.
                    _puffDroneBayInstance[_generalCount].transform.RotateAround(_puffDroneBayInstance[_generalCount].transform.position, _puffDroneBayInstance[_generalCount].transform.right, -90f);
                    _puffDroneBayInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                else
                {
                    _puffDroneBayInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffDroneBayInstance[_generalCount].transform.rotation = rot;
                    _puffDroneBayInstance[_generalCount].transform.RotateAround(_puffDroneBayInstance[_generalCount].transform.position, _puffDroneBayInstance[_generalCount].transform.right, -90f);
                    _puffDroneBayInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                break;

            // Factory ignores rot and inside. The box shape is resized on every request, so each
            // reused slot takes the caller's dimensions, not those of the last factory that used
            // it.
            case "Factory":
                _generalCount += 1;
                if (_generalCount >= _puffFactoryInstance.Count) //cycle back round
                {
                    _generalCount = 0;
                    _puffFactoryInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffFactoryInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();

                    // shape is a module struct like main, so assigning box through this local copy
                    // updates the instance's particle system.
                    var bigShape = _puffFactoryInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.shape;
                    // The box gets the X dimension as its x size and the Z dimension as its y
                    // size, with a z size of 0. Default arguments of 0 give a zero-size box. It is
                    // set after Play, within the same call.
                    bigShape.box = new Vector3(factoryDimensionX, factoryDimensionZ, 0);
                }
                else
                {
                    _puffFactoryInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffFactoryInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();

                    var bigShape = _puffFactoryInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.shape;
                    bigShape.box = new Vector3(factoryDimensionX, factoryDimensionZ, 0);
                }
                break;
            // Farm, MiningRig, PowerStation, Rocket, TrainSilo and PowerPole each have one
            // exterior pool and set position only.
            case "Farm":
                _generalCount += 1;
                if (_generalCount >= _puffFarmInstance.Count) //cycle back round
                {
                    _generalCount = 0;
                    _puffFarmInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffFarmInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();

                }
                else
                {
                    _puffFarmInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffFarmInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();

                }
                break;
            
            case "MiningRig":
                _generalCount += 1;
                if (_generalCount >= _puffMiningRigInstance.Count) //cycle back round
                {
                    _generalCount = 0;
                    _puffMiningRigInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffMiningRigInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                else
                {
                    _puffMiningRigInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffMiningRigInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                break;

            // OilRig applies rot directly, with no extra tilt, unlike DroneBay and Tunnel.
            case "OilRig":
                _generalCount += 1;
                if (_generalCount >= _puffOilRigInstance.Count) //cycle back round
                {
                    _generalCount = 0;
                    _puffOilRigInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffOilRigInstance[_generalCount].transform.rotation = rot;
                    _puffOilRigInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                else
                {
                    _puffOilRigInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffOilRigInstance[_generalCount].transform.rotation = rot;
                    _puffOilRigInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                break;

            case "PowerStation":
                _generalCount += 1;
                if (_generalCount >= _puffPowerStationInstance.Count) //cycle back round
                {
                    _generalCount = 0;
                    _puffPowerStationInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffPowerStationInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                else
                {
                    _puffPowerStationInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffPowerStationInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                break;

            // ResearchBay and WaterReservoir share one pool and the shared cursor, so their puffs
            // cycle through the same ten objects.
            case "ResearchBay":
                _generalCount += 1;
                if (_generalCount >= _puffResearchBayWaterReservoirInstance.Count) //cycle back round
                {
                    _generalCount = 0;
                    _puffResearchBayWaterReservoirInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffResearchBayWaterReservoirInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                else
                {
                    _puffResearchBayWaterReservoirInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffResearchBayWaterReservoirInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                break;

            case "WaterReservoir":
                _generalCount += 1;
                if (_generalCount >= _puffResearchBayWaterReservoirInstance.Count) //cycle back round
                {
                    _generalCount = 0;
                    _puffResearchBayWaterReservoirInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffResearchBayWaterReservoirInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                else
                {
                    _puffResearchBayWaterReservoirInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffResearchBayWaterReservoirInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                break;

            case "Rocket":
                _generalCount += 1;
                if (_generalCount >= _puffRocketInstance.Count) //cycle back round
                {
                    _generalCount = 0;
                    _puffRocketInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffRocketInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                else
                {
                    _puffRocketInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffRocketInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                break;

            case "TrainSilo":
                _generalCount += 1;
                if (_generalCount >= _puffTrainSiloInstance.Count) //cycle back round
                {
                    _generalCount = 0;
                    _puffTrainSiloInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffTrainSiloInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                else
                {
                    _puffTrainSiloInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffTrainSiloInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                break;

            // Tunnel repeats the DroneBay orientation and then shifts the puff along the tilted
            // axis.
            case "Tunnel":
                _generalCount += 1;
                if (_generalCount >= _puffTunnelInstance.Count) //cycle back round
                {
                    _generalCount = 0;
                    _puffTunnelInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffTunnelInstance[_generalCount].transform.rotation = rot;
                    _puffTunnelInstance[_generalCount].transform.RotateAround(_puffTunnelInstance[_generalCount].transform.position, _puffTunnelInstance[_generalCount].transform.right, -90f);
                    // The tilt has turned transform.up 90 degrees away from the up given by rot.
                    // Subtracting it moves the puff 3.5 units from (x, 0, z) in a direction that
                    // depends on rot, not always straight down.
                    _puffTunnelInstance[_generalCount].transform.position = _puffTunnelInstance[_generalCount].transform.position - (_puffTunnelInstance[_generalCount].transform.up * 3.5f);
                    _puffTunnelInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                else
                {
                    _puffTunnelInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffTunnelInstance[_generalCount].transform.rotation = rot;
                    _puffTunnelInstance[_generalCount].transform.RotateAround(_puffTunnelInstance[_generalCount].transform.position, _puffTunnelInstance[_generalCount].transform.right, -90f);
                    _puffTunnelInstance[_generalCount].transform.position = _puffTunnelInstance[_generalCount].transform.position - (_puffTunnelInstance[_generalCount].transform.up * 3.5f);
                    _puffTunnelInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                break;

            // CrateMaker picks its interior or exterior pool by inside and sets position only.
            case "CrateMaker":
                _generalCount += 1;
                if (inside)
                {
                    if (_generalCount >= _puffCrateMakerIntInstance.Count) //cycle back round
                    {
                        _generalCount = 0;
                        _puffCrateMakerIntInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffCrateMakerIntInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                    else
                    {
                        _puffCrateMakerIntInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffCrateMakerIntInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                }
                else
                {
                    if (_generalCount >= _puffCrateMakerExtInstance.Count) //cycle back round
                    {
                        _generalCount = 0;
                        _puffCrateMakerExtInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffCrateMakerExtInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                    else
                    {
                        _puffCrateMakerExtInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffCrateMakerExtInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                }
                break;

            // Refiner applies rot. Combiner, below, uses the same pool without setting rotation,
            // so a Combiner puff keeps whatever rotation that slot last received, possibly from an
            // earlier Refiner request.
            case "Refiner":
                _generalCount += 1;
                if (_generalCount >= _puffRefinerCombinerIntInstance.Count) //cycle back round
                {
                    _generalCount = 0;
                    _puffRefinerCombinerIntInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffRefinerCombinerIntInstance[_generalCount].transform.rotation = rot;
                    _puffRefinerCombinerIntInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                else
                {
                    _puffRefinerCombinerIntInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffRefinerCombinerIntInstance[_generalCount].transform.rotation = rot;
                    _puffRefinerCombinerIntInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                break;

            // Shares the Refiner pool and the shared cursor, so Refiner and Combiner requests
            // interleave over the same ten slots.
            case "Combiner":
                _generalCount += 1;
                if (_generalCount >= _puffRefinerCombinerIntInstance.Count) //cycle back round
                {
                    _generalCount = 0;
                    _puffRefinerCombinerIntInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffRefinerCombinerIntInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                else
                {
                    _puffRefinerCombinerIntInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffRefinerCombinerIntInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                break;

            // SmallSquare is the only case that leaves _generalCount alone. Each side walks its
            // own cursor over its own 30-entry pool.
            case "SmallSquare":
                if (inside)
                {
                    // The Count check only guards against an empty list. Once the guard on
                    // _completeSetup has passed, both lists hold 30, so this is true whenever it
                    // is reached.
                    if (_puffSmallSquareIntInstanceList.Count > 0) //cycle back round
                    {
                        // Incremented first and then compared with Count using <, so a cursor at
                        // 29 becomes 30 and wraps to slot 0. From a fresh start the sequence is 1,
                        // 2, ..., 29, 0, 1.
                        _smallSquareIntCount += 1;
                        if (_smallSquareIntCount < _puffSmallSquareIntInstanceList.Count)
                        {
                            _puffSmallSquareIntInstanceList[_smallSquareIntCount].transform.position = new Vector3(x, 0, z);
                            _puffSmallSquareIntInstanceList[_smallSquareIntCount].GetComponent<ParticleReference>()._myParticle.Play();
                        }
                        else
                        {
                            // Wrap branch: the cursor reached 30, so it restarts at 0 and slot 0
                            // is played in this same call.
                            _smallSquareIntCount = 0;
                            _puffSmallSquareIntInstanceList[_smallSquareIntCount].transform.position = new Vector3(x, 0, z);
                            _puffSmallSquareIntInstanceList[_smallSquareIntCount].GetComponent<ParticleReference>()._myParticle.Play();
                        }
                    }
                }
                else
                {
                    // The outside side mirrors the inside one, using _smallSquareExtCount and the
                    // exterior list.
                    if (_puffSmallSquareExtInstanceList.Count > 0) //cycle back round
                    {
                        _smallSquareExtCount += 1;
                        if (_smallSquareExtCount < _puffSmallSquareExtInstanceList.Count)
                        {
                            _puffSmallSquareExtInstanceList[_smallSquareExtCount].transform.position = new Vector3(x, 0, z);
                            _puffSmallSquareExtInstanceList[_smallSquareExtCount].GetComponent<ParticleReference>()._myParticle.Play();
                        }
                        else
                        {
                            _smallSquareExtCount = 0;
                            _puffSmallSquareExtInstanceList[_smallSquareExtCount].transform.position = new Vector3(x, 0, z);
                            _puffSmallSquareExtInstanceList[_smallSquareExtCount].GetComponent<ParticleReference>()._myParticle.Play();
                        }
                    }
                }

                break;

            case "PowerPole":
                _generalCount += 1;
                if (_generalCount >= _puffPowerPoleInstance.Count) //cycle back round
                {
                    _generalCount = 0;
                    _puffPowerPoleInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffPowerPoleInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                else
                {
                    _puffPowerPoleInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                    _puffPowerPoleInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                }
                break;

            // TransferTubeLong chooses between a 30-entry interior pool and a 10-entry exterior
            // pool, both on the shared cursor. Inside requests can therefore leave _generalCount
            // anywhere from 10 to 29.
            case "TransferTubeLong":
                _generalCount += 1;
                if (inside)
                {
                    if (_generalCount >= _puffTransferTubeLongIntInstance.Count) //cycle back round
                    {
                        _generalCount = 0;
                        _puffTransferTubeLongIntInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffTransferTubeLongIntInstance[_generalCount].transform.rotation = rot;
                        // After rot is applied, the object is turned -90 degrees about world up
                        // around its own position. This yaw keeps it at (x, 0, z) and differs from
                        // DroneBay and Tunnel, which pivot about their local right axis.
                        _puffTransferTubeLongIntInstance[_generalCount].transform.RotateAround(_puffTransferTubeLongIntInstance[_generalCount].transform.position, Vector3.up, -90);
                        _puffTransferTubeLongIntInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                    else
                    {
                        _puffTransferTubeLongIntInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffTransferTubeLongIntInstance[_generalCount].transform.rotation = rot;
                        _puffTransferTubeLongIntInstance[_generalCount].transform.RotateAround(_puffTransferTubeLongIntInstance[_generalCount].transform.position, Vector3.up, -90);

                        _puffTransferTubeLongIntInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                }
                else
                {
                    // Example: with the cursor at 12 from inside requests, an outside request
                    // makes it 13, which is at least 10, so it goes straight to slot 0.
                    if (_generalCount >= _puffTransferTubeLongExtInstance.Count) //cycle back round
                    {
                        _generalCount = 0;
                        _puffTransferTubeLongExtInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffTransferTubeLongExtInstance[_generalCount].transform.rotation = rot;
                        _puffTransferTubeLongExtInstance[_generalCount].transform.RotateAround(_puffTransferTubeLongExtInstance[_generalCount].transform.position, Vector3.up, -90f);
                        _puffTransferTubeLongExtInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                    else
                    {
                        _puffTransferTubeLongExtInstance[_generalCount].transform.position = new Vector3(x, 0, z);
                        _puffTransferTubeLongExtInstance[_generalCount].transform.rotation = rot;
                        _puffTransferTubeLongExtInstance[_generalCount].transform.RotateAround(_puffTransferTubeLongExtInstance[_generalCount].transform.position, Vector3.up, -90f);
                        _puffTransferTubeLongExtInstance[_generalCount].GetComponent<ParticleReference>()._myParticle.Play();
                    }
                }
                break;
        }
    }
}
