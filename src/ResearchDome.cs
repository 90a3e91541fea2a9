/*
 * Runs a research building that takes items dropped into its attached container, stores them up to
 * a cap, and converts one randomly chosen stored item at a time into held research points once a
 * timer fills. Domes register with a ResearchDomeManager on the main camera and link to
 * overlapping domes in both directions. The manager uses those links to decide whether all domes
 * form one connected group, and only then lets them operate. Conversion needs an active power
 * wire, runs faster with water, and pauses when the unclaimed research tally reaches its cap.
 * PlayerClaimResearch moves held points to the player and the researched tally to the market, then
 * resets them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;


public class ResearchDome : MonoBehaviour
{
    /// <summary>
    /// Its BoxCollider's size and transform define the overlap box used to find neighbouring domes.
    /// </summary>
    public Transform _castForSurroundingEntranceTunnelsTransform;
    /// <summary>
    /// The manager shows this on every dome when the domes are not all connected.
    /// </summary>
    public GameObject _redSignObject;
    /// <summary>
    /// Neighbouring domes keyed by transform instance ID; links are kept symmetric, each side
    /// adding and removing the other.
    /// </summary>
    public Dictionary<int, ResearchDome> _surroundingEntranceTunnels = new Dictionary<int, ResearchDome>();
    public Vector3 _castBoxHalfExtents = new Vector3();
    /// <summary>
    /// Total items the dome can hold across all types; the container's capacity is kept at this
    /// minus _currentItemsStored.
    /// </summary>
    public int _maxItemStorage = 100;
    public Dictionary<string, int> _researchedItems = new Dictionary<string, int>(); // item type keyed to an int value that counted how many items of that typed you converted from the ores. This is used at the point of player claiming and is cleared then
    /// <summary>
    /// Per-type counts of items waiting to be converted; keys are seeded in AwakeCode, and types
    /// not seeded are counted only in _currentItemsStored.
    /// </summary>
    public Dictionary<string, int> _storedItems = new Dictionary<string, int>();
    /// <summary>
    /// Seconds of fixed time per conversion; reset to 20 plus a bonus each time a new item is
    /// chosen.
    /// </summary>
    public float _conversionTimeTotal = 20;
    /// <summary>
    /// Set before unlinking so the manager's connectivity check does not start its traversal from
    /// this dome.
    /// </summary>
    public bool _amBeingDestroyed;
    public ParticleSystem _processingParticles;
    public AudioSource _loopAudio;
    public AudioSource _operatingAudio;
    public AudioSource _claimAudio;
    public AudioSource _shutdownAudio;
    public int _currentItemsStored;
    public BasicContainerStandalone _myContainer;
    /// <summary>
    /// Accumulated conversion progress, reset to zero after each released item.
    /// </summary>
    public float _currentConversionTime;
    public int _researchMoneyReleaseCap = 100;
    public int _heldResearchMoney;
    PlayerMoney _playerMoney;
    MarketSaturation _market;
    ResearchDomeManager _manager;
    public PowerWire _myWire;
    public List<WaterPipe> _myPipes;
    bool _didAwakeCode = false;
    Dictionary<int, string> _rollToString = new Dictionary<int, string>();
    /// <summary>
    /// Item type being converted; empty means none is chosen, which makes the next active step
    /// choose one instead of advancing the timer.
    /// </summary>
    string _currentlyChosenReleaseItem = string.Empty;
    /// <summary>
    /// Records that the dome was running, so the shutdown sound plays once on the transition to
    /// stopped.
    /// </summary>
    bool _hasBeenRunning;
    int _researchCountCache;
    /// <summary>
    /// A research count at or above this pauses conversion and shows the full particles.
    /// </summary>
    public int _heldResearchBoxMax = 60;
    /// <summary>
    /// A research count at or above this shows the can-claim particles.
    /// </summary>
    public int _heldResearchMinBoxClaimAmount = 15;
    /// <summary>
    /// Research points earned but not yet claimed; PlayerClaimResearch moves them to the player's
    /// research money.
    /// </summary>
    public int _heldResearchPoints;
    public ParticleSystem _canClaimParticlesLoop;
    public ParticleSystem _currentlyFullParticlesLoop;
    public GameObject _playerClaimedPuffOneTime;

    void CastForSurroundingEntrances()
    {
        // Half the collider size gives the half extents that Physics.OverlapBox expects, so the
        // cast matches the collider's local size.
        Collider[] tunnels = Physics.OverlapBox(_castForSurroundingEntranceTunnelsTransform.position, _castForSurroundingEntranceTunnelsTransform.GetComponent<BoxCollider>().size * 0.5f, _castForSurroundingEntranceTunnelsTransform.rotation);
        foreach (Collider c in tunnels)
        {
            // Looks up the dome on the hit collider's root, so any child collider of another dome
            // counts; this dome's own colliders are skipped by comparing instance IDs.
            ResearchDome entrance = c.transform.root.GetComponent<ResearchDome>();
            if (entrance != null && entrance.transform.GetInstanceID() != this.transform.GetInstanceID())
            {
                if (!_surroundingEntranceTunnels.ContainsKey(entrance.transform.GetInstanceID()))
                    _surroundingEntranceTunnels.Add(entrance.transform.GetInstanceID(), entrance);
                if (!entrance._surroundingEntranceTunnels.ContainsKey(this.transform.GetInstanceID()))
                    entrance._surroundingEntranceTunnels.Add(this.transform.GetInstanceID(), this);
            }
        }
        // The graph changed, so the manager rechecks whether all domes are still connected;
        // _manager must already be set when this runs.
        _manager.EvaluateTunnelsValidity();
    }

    /// <summary>
    /// Depth-first count of the domes reachable from this one, including itself. visitedTunnels is
    /// shared across the recursion, so each dome counts once and cycles end. For links A–B and B–C,
    /// calling on A returns 1 + (1 + 1) = 3.
    /// </summary>
    public int CountConnectedEntrances(Dictionary<int, int> visitedTunnels)
    {
        int entrancesCounted = 0;
        if (!visitedTunnels.ContainsKey(this.transform.GetInstanceID()))
        {
            entrancesCounted++;
            visitedTunnels.Add(this.transform.GetInstanceID(), 0);
            foreach (ResearchDome e in _surroundingEntranceTunnels.Values)
            {
                if (!visitedTunnels.ContainsKey(e.transform.GetInstanceID()))
                {
                    entrancesCounted += e.CountConnectedEntrances(visitedTunnels);
                }
            }
        }
        return entrancesCounted;
    }

    public void RemoveSelfFromSurroundingEntrances()
    {
        // Marked first so the EvaluateTunnelsValidity call below skips this dome as a traversal
        // start.
        _amBeingDestroyed = true;
        foreach (ResearchDome e in _surroundingEntranceTunnels.Values)
        {
            if (e._surroundingEntranceTunnels.ContainsKey(this.transform.GetInstanceID()))
                e._surroundingEntranceTunnels.Remove(this.transform.GetInstanceID());
        }
        _surroundingEntranceTunnels.Clear();
        _manager.EvaluateTunnelsValidity();
    }

    /// <summary>
    /// True if any connected pipe reports an active water connection; an empty pipe list gives
    /// false.
    /// </summary>
    public bool HasWater()
    {
        foreach (WaterPipe w in _myPipes)
        {
            if (w.DetermineWaterConnectionActive())
                return true;
        }
        return false;
    }

    /// <summary>
    /// Runs once, guarded by _didAwakeCode, so it can be called before Awake without repeating the
    /// registration or the duplicate-key Add calls.
    /// </summary>
    public void AwakeCode()
    {
        if (!_didAwakeCode)
        {
            _didAwakeCode = true;
            _market = Camera.main.GetComponent<MarketSaturation>();
            _playerMoney = Camera.main.transform.GetComponent<PlayerMoney>();
            _manager = Camera.main.transform.GetComponent<ResearchDomeManager>();
            // Registered before casting, so the manager's dome count includes this dome when it
            // re-evaluates connectivity.
            _manager._domeDict.Add(transform.GetInstanceID(), this);
            _storedItems.Add("Coal Ore", 0);
            _storedItems.Add("Iron Ore", 0);
            _storedItems.Add("Gold Ore", 0);
            _storedItems.Add("Crude Oil", 0);
            _storedItems.Add("Coal", 0);
            _storedItems.Add("Iron", 0);
            _storedItems.Add("Gold", 0);
            _storedItems.Add("Oil", 0);
            _storedItems.Add("Steel Plates", 0);
            _storedItems.Add("Capacitors", 0);
            _storedItems.Add("Gold Fuel", 0);
            _storedItems.Add("Green Grass", 0);
            _storedItems.Add("Red Grass", 0);
            _storedItems.Add("Green Grain", 0);
            _storedItems.Add("Red Grain", 0);
            _storedItems.Add("Grain Meal", 0);
            _storedItems.Add("Ethanol", 0);
            _storedItems.Add("Ash", 0);
            CastForSurroundingEntrances();
        }
    }

    void Awake()
    {
        AwakeCode();
    }

    /// <summary>
    /// Adds incoming items, clamped to the remaining capacity. With a max of 100 and 90 stored, an
    /// amount of 25 is cut to 10. Zero is ignored.
    /// </summary>
    public void AcquireResearchMoney(string itemType, int amount)
    {
        if (amount != 0)
        {
            if (amount + _currentItemsStored > _maxItemStorage)
                amount = _maxItemStorage - _currentItemsStored;

            _currentItemsStored += amount;

            if (_storedItems.ContainsKey(itemType))
                _storedItems[itemType] += amount;
        }
    }

    /// <summary>
    /// Picks uniformly at random among types with a nonzero stored count, or leaves the choice
    /// empty if there are none, then recomputes the conversion time.
    /// </summary>
    void ChooseReleaseItem()
    {
        _currentlyChosenReleaseItem = string.Empty;
        List<string> possibleItems = new List<string>();
        foreach (string s in _storedItems.Keys)
        {
            if (_storedItems[s] != 0)
                possibleItems.Add(s);
        }
        if(possibleItems.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, possibleItems.Count);
            string chosenItem = possibleItems[index];
            _currentlyChosenReleaseItem = chosenItem;
        }

        _conversionTimeTotal = 20f;
        PlayerMoney playerMoney = Camera.main.transform.GetComponent<PlayerMoney>();
        if(playerMoney != null && playerMoney._totalResearchMoneyAccumulated > 0)
        {
            float bonusTime = 0f;
            // Mathf.Lerp clamps its fraction, so the bonus grows linearly up to 10 seconds at
            // 10,000,000 accumulated research money; 5,000,000 gives 20 + 5 = 25 seconds.
            bonusTime = Mathf.Lerp(0f, 10f, ((float)playerMoney._totalResearchMoneyAccumulated / 10000000f));
            _conversionTimeTotal += bonusTime;
        }
    }

    /// <summary>
    /// Finishes one conversion and needs a non-empty chosen item, which FixedUpdateBehavior checks
    /// before calling it. Points come from the market for one unit of the item, but only while the
    /// research count is below the box cap.
    /// </summary>
    public void ReleaseResearchMoney()
    {
        if(GetResearchCount() < _heldResearchBoxMax)
        _heldResearchPoints += _market.UpdateSatAndPriceResearchNoSale(_currentlyChosenReleaseItem, 1, 0);
        _storedItems[_currentlyChosenReleaseItem]--;

        if (!_researchedItems.ContainsKey(_currentlyChosenReleaseItem))
        {
            _researchedItems.Add(_currentlyChosenReleaseItem, 1);
        }
        else
        {
            _researchedItems[_currentlyChosenReleaseItem]++;
        }
        // Freeing one storage slot also raises the container's capacity by one before the
        // container is rebalanced.
        _currentItemsStored--;
        _myContainer._maxItemAmount++;
        _myContainer.CreateEquillibrium();
        ChooseReleaseItem();
    }

    /// <summary>
    /// First moves everything in the container into storage, then sets the container's capacity to
    /// the dome's free space; 100 max and 60 stored gives 40. Anything above the free space is
    /// clamped away when the container is zeroed.
    /// </summary>
    public void FixedUpdateBehavior()
    {
        if (_myContainer._ItemAmount > 0)
        {
            AcquireResearchMoney(_myContainer._singleItemType, _myContainer._ItemAmount);
            _myContainer._maxItemAmount = _maxItemStorage - _currentItemsStored;
            _myContainer._ItemAmount = 0;
        }
        else if (_myContainer._maxItemAmount != (_maxItemStorage - _currentItemsStored))
        {
            _myContainer._maxItemAmount = _maxItemStorage - _currentItemsStored;
            _myContainer._ItemAmount = 0;
        }

        // The manager calls this only while operation is permitted, so from there the else branch
        // is reached when the wire connection is inactive.
        if (_myWire.DetermineConnectionActive() && _manager._operationPermitted)
        {
            _hasBeenRunning = true;
            if (!_loopAudio.gameObject.activeSelf)
                _loopAudio.gameObject.SetActive(true);
            _researchCountCache = GetResearchCount();
            if (_researchCountCache >= (_heldResearchMinBoxClaimAmount))
            {
                EnableCanClaimParticlesLoop();
            }
            if (_researchCountCache < _heldResearchBoxMax)
            {
                if (_currentItemsStored > 0)
                {
                    if (!_operatingAudio.gameObject.activeSelf)
                        _operatingAudio.gameObject.SetActive(true);
                    if (_currentlyChosenReleaseItem != string.Empty)
                    {
                        EnableParticle();
                        // Water speeds progress by 10%. At a 0.02 s step, a 20 s conversion takes
                        // about 1000 steps dry and about 910 with water.
                        if (HasWater())
                            _currentConversionTime += 1.1f * Time.fixedDeltaTime;
                        else
                            _currentConversionTime += Time.fixedDeltaTime;
                        if (_currentConversionTime > _conversionTimeTotal)
                        {
                            _currentConversionTime = 0f;
                            ReleaseResearchMoney();
                        }
                    }
                    else
                    {
                        // With items stored but no type chosen, this step only chooses; the timer
                        // advances from the next step.
                        ChooseReleaseItem();
                    }
                }
                else
                {
                    if (_operatingAudio.gameObject.activeSelf)
                        _operatingAudio.gameObject.SetActive(false);
                    DisableParticle();
                }
            }
            else
            {
                // At the research cap nothing is converted until the player claims.
                EnableCurrentlyFullParticlesLoop();
            }
        }
        else
        {
            DisableParticle();
            if (_hasBeenRunning)
            {
                // Because _hasBeenRunning is checked first, this plays only on the
                // running-to-stopped transition.
                Camera.main.transform.GetComponent<ShutDownAudioMain>().ShutDownAudio();
            }
            _hasBeenRunning = false;
            if (_loopAudio.gameObject.activeSelf)
                _loopAudio.gameObject.SetActive(false);
            if (_operatingAudio.gameObject.activeSelf)
                _operatingAudio.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Starts the looping processing particles unless the can-claim loop is looping or the claim
    /// puff's first child particle system is playing, so claim effects take precedence.
    /// </summary>
    public void EnableParticle()
    {
        if (!_processingParticles.main.loop || !_processingParticles.isPlaying)
        {
            if (!_canClaimParticlesLoop.main.loop && !_playerClaimedPuffOneTime.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying)
            {
                var processingPMain = _processingParticles.main;
                processingPMain.loop = true;
                _processingParticles.Play();
            }
        }
    }

    /// <summary>
    /// Clears the loop flag rather than stopping the system, letting the current emission finish.
    /// </summary>
    public void DisableParticle()
    {
        if (_processingParticles.isPlaying)
        {
            if (_processingParticles.main.loop)
            {
                var processingPMain = _processingParticles.main;
                processingPMain.loop = false;
            }
        }
    }

    /// <summary>
    /// Removal from the manager's dictionary is queued and applied at the start of the manager's
    /// next FixedUpdate. Queuing comes before unlinking so that the connectivity check subtracts
    /// this dome from the expected count.
    /// </summary>
    private void OnDestroy()
    {
        if (_manager != null)
        {
            if(_manager._domeDict.ContainsKey(this.transform.GetInstanceID()) && !_manager._removeDomeDict.ContainsKey(this.transform.GetInstanceID()))
            _manager._removeDomeDict.Add(this.transform.GetInstanceID(), this);
            RemoveSelfFromSurroundingEntrances();
        }
        // Destroys the game objects holding the audio sources along with the dome.
        if (_loopAudio != null)
            Destroy(_loopAudio.transform.gameObject);
        if (_shutdownAudio != null)
            Destroy(_shutdownAudio.transform.gameObject);
        if (_operatingAudio != null)
            Destroy(_operatingAudio.gameObject);
        if (_claimAudio != null)
            Destroy(_claimAudio.gameObject);
    }

    /// <summary>
    /// Total items converted since the last claim, summed over all types.
    /// </summary>
    public int GetResearchCount()
    {
        int count = 0;
        foreach (int i in _researchedItems.Values)
        {
            count += i;
        }
        return count;
    }

    /// <summary>
    /// Adds held points to the player and merges the per-type counts into the market's tally. It
    /// then clears them, so the research count returns to zero and conversion can resume.
    /// </summary>
    public void PlayerClaimResearch()
    {
        _playerMoney._researchMoney += _heldResearchPoints;
        _heldResearchPoints = 0;
        foreach (string s in _researchedItems.Keys)
        {
            if (_market._researchedItems.ContainsKey(s))
                _market._researchedItems[s] += _researchedItems[s];
            else
                _market._researchedItems.Add(s, _researchedItems[s]);
        }
        _researchedItems.Clear();
        // Toggled off and then on so the one-time puff object is activated afresh on each claim.
        _playerClaimedPuffOneTime.gameObject.SetActive(false);
        _playerClaimedPuffOneTime.gameObject.SetActive(true);
        DisableCanClaimParticlesLoop();
        DisableCurrentlyFullParticlesLoop();
        _claimAudio.Play();
    }

    /// <summary>
    /// Shows the can-claim loop when it isn't already looping and playing, and stops the processing
    /// loop so the two don't overlap.
    /// </summary>
    void EnableCanClaimParticlesLoop()
    {
        if(!_canClaimParticlesLoop.main.loop || !_canClaimParticlesLoop.isPlaying)
        {
            var canClaimPM = _canClaimParticlesLoop.main;
            canClaimPM.loop = true;
            _canClaimParticlesLoop.gameObject.SetActive(true);
            _canClaimParticlesLoop.Play();
            DisableParticle();
        }
    }

    /// <summary>
    /// Acts only when the loop is playing, looping and active; it then clears the loop flag and
    /// hides the object.
    /// </summary>
    void DisableCanClaimParticlesLoop()
    {
        if(_canClaimParticlesLoop.isPlaying)
        {
            if(_canClaimParticlesLoop.main.loop && _canClaimParticlesLoop.gameObject.activeSelf)
            {
                var canClaimPM = _canClaimParticlesLoop.main;
                canClaimPM.loop = false;
                _canClaimParticlesLoop.gameObject.SetActive(false);
            }
        }
    }

    void EnableCurrentlyFullParticlesLoop()
    {
        if (!_currentlyFullParticlesLoop.main.loop || !_currentlyFullParticlesLoop.isPlaying)
        {
            var currentlyFullPM = _currentlyFullParticlesLoop.main;
            currentlyFullPM.loop = true;
            _currentlyFullParticlesLoop.Play();
        }
    }

    void DisableCurrentlyFullParticlesLoop()
    {
        if (_currentlyFullParticlesLoop.isPlaying)
        {
            if (_currentlyFullParticlesLoop.main.loop)
            {
                var currentlyFullPM = _currentlyFullParticlesLoop.main;
                currentlyFullPM.loop = false;
            }
        }
    }
}
