/*
 * Groups resource producers by type and, on a repeating timer, adds their output to their
 * containers and draws down the deposits they sit on. AssignManager routes each producer by
 * whether it has an active water connection: type 0 goes to _noAddons, type 1 to _water, or to
 * this manager when its own type matches. FixedUpdate alternates between two phases. In the idle
 * phase it counts the timer down and refreshes the visuals of one producer per step. In the
 * calculating phase it produces for one producer per step from a snapshot list, moving producers
 * whose type has changed to the matching manager. Production reads amounts from, and reports
 * depleted deposits to, the Upgrades component on the main camera.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class ResourceManager : MonoBehaviour
{
    /// <summary>
    /// Sibling managers that receive producers of type 0 and type 1 when this manager's own type
    /// does not match; either may be this same manager.
    /// </summary>
    public ResourceManager _noAddons;
    public ResourceManager _water;
    /// <summary>
    /// Compared with DetermineProducerType, where 0 means no active water connection and 1 means at
    /// least one.
    /// </summary>
    public int _myResourceManagerType;

    public string _prefabLabel = string.Empty;

    /// <summary>
    /// Keyed by the producer's transform instance ID, the same key ResourceProducer.OnDestroy uses
    /// to unregister; this is the membership record, and _resourceProducerList is only a snapshot
    /// rebuilt from it.
    /// </summary>
    public Dictionary<int, ResourceProducer> _resourceProducerDict = new Dictionary<int, ResourceProducer>();
    public List<ResourceProducer> _resourceProducerList = new List<ResourceProducer>();

    /// <summary>
    /// Index of the next producer to process in the calculating phase.
    /// </summary>
    private int _iterationCount;
    /// <summary>
    /// Interval between production passes, counted down by the fixed timestep; the default is 100
    /// seconds.
    /// </summary>
    public float _timeToNextResource = 100f;
    private float _timeToNextResourceCountDown;

    private Upgrades _upgradeManager;

    /// <summary>
    /// True while the calculating phase is walking the list; the idle phase and the timer are
    /// paused meanwhile.
    /// </summary>
    private bool _calculatingResourceStage;
    
    /// <summary>
    /// Index of the next producer whose visuals the idle phase refreshes.
    /// </summary>
    private int _animationIterationCount;

    public void AssignManager(ResourceProducer aProducer)
    {
        //get selected type
        AddResourceType(aProducer, DetermineProducerType(aProducer));
    }

    /// <summary>
    /// Always removes the producer from whichever manager currently holds it, even if that is this
    /// one, and then adds it to this manager, _noAddons or _water. For a type other than this
    /// manager's, 0 or 1, the producer is only removed.
    /// </summary>
    public void AddResourceType(ResourceProducer aProducer, int resourceType )
    {
        //remove if already in list
        if (aProducer._myManager != null)
        {
            if (aProducer._myManager._resourceProducerDict.ContainsKey(aProducer.transform.GetInstanceID()))
            {
                aProducer._myManager._resourceProducerDict.Remove(aProducer.transform.GetInstanceID());
            }
        }

        //assign to this manager if of this type
        if (resourceType == _myResourceManagerType)
        {
            // The ContainsKey guard keeps Dictionary.Add from throwing on a producer that is
            // already registered.
            if (!_resourceProducerDict.ContainsKey(aProducer.transform.GetInstanceID()))
            {
                _resourceProducerDict.Add(aProducer.transform.GetInstanceID(), aProducer);
                aProducer._myManager = this;
            }
        }
        else
        {
            switch (resourceType)
            {
                case 0:
                    if (!_noAddons._resourceProducerDict.ContainsKey(aProducer.transform.GetInstanceID()))
                    {
                        _noAddons._resourceProducerDict.Add(aProducer.transform.GetInstanceID(), aProducer);
                        aProducer._myManager = _noAddons;
                    }
                    break;
                case 1:
                    if (!_water._resourceProducerDict.ContainsKey(aProducer.transform.GetInstanceID()))
                    {
                        _water._resourceProducerDict.Add(aProducer.transform.GetInstanceID(), aProducer);
                        aProducer._myManager = _water;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Returns 1 if any of the producer's water pipes reports an active connection and 0 otherwise,
    /// including when it has no pipes.
    /// </summary>
    public int DetermineProducerType(ResourceProducer aProducer)
    {
        if (aProducer.HasWater())
        {
            return 1;
        }

        return 0;
    }

    public float GetTimeToNextResourceCountdown()
    {
        return _timeToNextResourceCountDown;
    }

    private void Awake()
    {
        // Production amounts and the depleted-deposit counter both live on this component of the
        // main camera.
        _upgradeManager = Camera.main.GetComponent<Upgrades>();
        // The countdown starts full, so the first production pass comes one full interval after
        // Awake.
        _timeToNextResourceCountDown = _timeToNextResource;
    }

    /// <summary>
    /// Holds the network total from before an addition, so the code can tell whether the container
    /// actually took the new items.
    /// </summary>
    private int _intValueCache;
    private void FixedUpdate()
    {
        if (!_calculatingResourceStage)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the countdown runs
            // in game seconds.
            _timeToNextResourceCountDown -= Time.deltaTime;
            if (_timeToNextResourceCountDown < 0f)
            {
                _calculatingResourceStage = true;
                _timeToNextResourceCountDown = _timeToNextResource;
                _iterationCount = 0;

                // Snapshot taken at the start of a pass, so the calculating phase walks a stable
                // list while the dictionary changes.
                _resourceProducerList = _resourceProducerDict.Values.ToList();
            }

            // Only counts are compared, so an add and a remove in the same interval would leave a
            // stale snapshot in place.
            if (_resourceProducerDict.Count != _resourceProducerList.Count)
            {
                _resourceProducerList = _resourceProducerDict.Values.ToList();
            }
            
            if (_animationIterationCount < _resourceProducerList.Count)
            {
                ResourceProducer rp = _resourceProducerList[_animationIterationCount];
                if (rp != null)
                {
                    if (rp._requiresPower)
                    {
                        // Powered producers run only while their wire connection is active. When
                        // it drops, the particle loop winds down and audio is disabled, but the
                        // animation is not stopped.
                        if (rp._myWire.DetermineConnectionActive())
                        {
                            if (!rp._myAudio.gameObject.activeSelf)
                            {
                                rp._myAudio.gameObject.SetActive(true);
                            }

                            //ANIMATION
                            rp.EnableParticle();
                            if (!rp._myAnimation.isPlaying)
                            {
                                rp._myAnimation.Play();
                            }
                        }
                        else
                        {
                            rp.DisableParticle();
                            if (rp._myAudio.gameObject.activeSelf)
                            {
                                rp._myAudio.gameObject.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        rp.EnableParticle();
                        if (!rp._myAnimation.isPlaying)
                        {
                            rp._myAnimation.Play();
                        }
                    }
                }
                else
                {
                    // A destroyed producer compares equal to null. The dead entry is dropped from
                    // the snapshot and every null-valued entry is purged from the dictionary. The
                    // index is set to -1 so the increment below restarts the pass at 0.
                    _resourceProducerList.RemoveAt(_animationIterationCount);
                    foreach (int key in _resourceProducerDict.Where(kv => kv.Value == null).Select(kv => kv.Key).ToList())
                    {
                        _resourceProducerDict.Remove(key);
                    }
                    _animationIterationCount = -1;
                }

                _animationIterationCount++;
            }
            else
            {
                // Wraps around after the last producer, so the visual refresh cycles through the
                // list continuously.
                _animationIterationCount = 0;
            }
        }
        else
        {
            // Makes the idle visual pass start from the first producer once calculation ends.
            _animationIterationCount = 0;
            if (_iterationCount < _resourceProducerList.Count)
            {
                ResourceProducer rp = _resourceProducerList[_iterationCount];
                if (rp != null)
                {
                    // The type is checked again because a water connection may have changed since
                    // registration; a mismatch moves the producer to the other manager instead of
                    // producing here.
                    int rpType = DetermineProducerType(rp);
                    if (rpType == _myResourceManagerType)
                    {
                        if (rp._requiresPower)
                        {
                            if (rp._myWire.DetermineConnectionActive())
                            {
                                //set item amount
                                rp.EnableParticle();
                                if (!rp._myAnimation.isPlaying)
                                {
                                    rp._myAnimation.Play();
                                }

                                if (!rp._myAudio.gameObject.activeSelf)
                                {
                                    rp._myAudio.gameObject.SetActive(true);
                                }

                                _intValueCache = rp._myContainer._totalNetworkContainedItems;
                                // Adds the upgraded per-tick amount for this item type to the
                                // container.
                                rp._myContainer._ItemAmount += _upgradeManager.GetProduceAmount(rp._singleItemType);

                                // Draws from the deposit only if it still has capacity and the
                                // network total actually rose, so output the container could not
                                // accept does not use up the deposit.
                                bool shouldIncrement = rp._myResource._amountTaken < rp._myResource._amountTakeMax && rp._myContainer._totalNetworkContainedItems > _intValueCache;

                                //set and check if exhausted
                                if (shouldIncrement)
                                {
                                    // The clamp caps each addition at what is left in the deposit,
                                    // so _amountTaken lands exactly on the max when it runs out.
                                    rp._myResource._amountTaken += Mathf.Clamp(rp._amountAccumulated + _upgradeManager.GetProduceAmount(rp._singleItemType), 0, rp._myResource._amountTakeMax - rp._myResource._amountTaken);

                                    // For example, with max 100, taken 97, _amountAccumulated 0
                                    // and a produce amount of 5, the clamp gives 3, taken becomes
                                    // 100 and the counter rises. Later passes fail the taken < max
                                    // test, so this deposit is not counted again here.
                                    if (rp._myResource._amountTaken == rp._myResource._amountTakeMax)
                                    {
                                        _upgradeManager._depositsDepleted += 1;
                                    }
                                }
                            }
                            else
                            {
                                rp.DisableParticle();
                                if (rp._myAudio.gameObject.activeSelf)
                                {
                                    rp._myAudio.gameObject.SetActive(false);
                                }
                            }
                        }
                        else
                        {
                            // Producers that need no power produce on every pass without a wire
                            // check.
                            rp.EnableParticle();
                            if (!rp._myAnimation.isPlaying)
                            {
                                rp._myAnimation.Play();
                            }

                            //set item amount
                            _intValueCache = rp._myContainer._totalNetworkContainedItems;
                            // Same production and depletion steps as the powered branch.
                            rp._myContainer._ItemAmount += _upgradeManager.GetProduceAmount(rp._singleItemType);

                            bool shouldIncrement = rp._myResource._amountTaken < rp._myResource._amountTakeMax && rp._myContainer._totalNetworkContainedItems > _intValueCache;

                            //set and check if exhausted
                            if (shouldIncrement)
                            {
                                rp._myResource._amountTaken += Mathf.Clamp(rp._amountAccumulated + _upgradeManager.GetProduceAmount(rp._singleItemType), 0, rp._myResource._amountTakeMax - rp._myResource._amountTaken);

                                if (rp._myResource._amountTaken == rp._myResource._amountTakeMax)
                                {
                                    _upgradeManager._depositsDepleted += 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Moves the producer to the manager for its new type; the snapshot still
                        // holds it, and it is skipped like any other entry.
                        AddResourceType(rp, rpType);
                    }
                }

                // Null entries are not removed in this phase; the index simply moves past them.
                _iterationCount++;
            }
            else
            {
                // The pass is done; the idle phase and the timer resume on the next step.
                _calculatingResourceStage = false;
            }
        }
    }
}
