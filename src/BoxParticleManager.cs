/*
 * Keeps pools of particle objects per resource type in two parallel sets, "take" and "give", each
 * a dictionary from 18 fixed type names to lists. AddParticlesFromBox appends one particle per
 * type to every list of both sets, so all 36 lists grow and shrink together. The "Ash" list's
 * count therefore stands for the number of boxes held. That count is capped at seven per
 * registered crate maker plus two: RemoveCrateMaker lowers the cap and drops the oldest box, and
 * GetParticleOfType hands out pooled particles in rotating order.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxParticleManager : MonoBehaviour
{
    /// <summary>
    /// Scratch slot used only inside GetParticleOfType while a particle is moved from the front of
    /// its list to the back.
    /// </summary>
    private BoxParticleLifeTime _particleCache;
    /// <summary>
    /// Crate maker instance IDs; here only the count is read, to compute the pool cap. Because this
    /// is a set, removing an unknown ID leaves the count unchanged.
    /// </summary>
    public HashSet<int> _crateMakers = new HashSet<int>();
    /// <summary>
    /// Index i in every list of this set, and of the give set, belongs to the same box.
    /// </summary>
    public Dictionary<string, List<BoxParticleLifeTime>> _typeToBoxParticleTake = new Dictionary<string, List<BoxParticleLifeTime>>();
    public Dictionary<string, List<BoxParticleLifeTime>> _typeToBoxParticleGive = new Dictionary<string, List<BoxParticleLifeTime>>();

    /// <summary>
    /// Relies on Awake having created the "Ash" entry, since the indexer throws on a missing key.
    /// At most one box is dropped per call. Example: 3 makers give a cap of 23; with 23 boxes,
    /// removing a maker lowers the cap to 16, and 23 &gt; 16 drops one box, leaving 22. The test is
    /// strict &gt;, while AddParticlesFromBox refuses at &gt;=, so a pool exactly at the cap is
    /// left alone.
    /// </summary>
    public void RemoveCrateMaker(int crateMakerInstID)
    {
        _crateMakers.Remove(crateMakerInstID);

        if(_typeToBoxParticleTake["Ash"].Count > (_crateMakers.Count * 7 + 2))
        {
            RemoveSingleFromListOfDictionary(_typeToBoxParticleTake);
            RemoveSingleFromListOfDictionary(_typeToBoxParticleGive);
        }
    }

    /// <summary>
    /// Fills both sets before other components add boxes; SetupDictionary's guard makes the later
    /// calls from AddParticlesFromBox harmless.
    /// </summary>
    void Awake()
    {
        SetupDictionary(_typeToBoxParticleTake);
        SetupDictionary(_typeToBoxParticleGive);
    }

    /// <summary>
    /// Only "Ash" is tested, so the other 17 keys are taken to exist exactly when it does.
    /// </summary>
    private void SetupDictionary(Dictionary<string, List<BoxParticleLifeTime>> setupDict)
    {
        if (!setupDict.ContainsKey("Ash"))
        {
            setupDict.Add("Ash", new List<BoxParticleLifeTime>());
            setupDict.Add("Ethanol", new List<BoxParticleLifeTime>());
            setupDict.Add("Grain Meal", new List<BoxParticleLifeTime>());
            setupDict.Add("Red Grain", new List<BoxParticleLifeTime>());
            setupDict.Add("Green Grain", new List<BoxParticleLifeTime>());
            setupDict.Add("Red Grass", new List<BoxParticleLifeTime>());
            setupDict.Add("Green Grass", new List<BoxParticleLifeTime>());
            setupDict.Add("Gold Fuel", new List<BoxParticleLifeTime>());
            setupDict.Add("Capacitors", new List<BoxParticleLifeTime>());
            setupDict.Add("Steel Plates", new List<BoxParticleLifeTime>());
            setupDict.Add("Oil", new List<BoxParticleLifeTime>());
            setupDict.Add("Gold", new List<BoxParticleLifeTime>());
            setupDict.Add("Iron", new List<BoxParticleLifeTime>());
            setupDict.Add("Coal", new List<BoxParticleLifeTime>());
            setupDict.Add("Crude Oil", new List<BoxParticleLifeTime>());
            setupDict.Add("Gold Ore", new List<BoxParticleLifeTime>());
            setupDict.Add("Iron Ore", new List<BoxParticleLifeTime>());
            setupDict.Add("Coal Ore", new List<BoxParticleLifeTime>());
        }
    }

    /// <summary>
    /// Drops index 0, the oldest box, from each of the 18 lists. Only the "Ash" count is checked;
    /// the other lists are indexed at 0 because AddParticlesFromBox always adds to all of them
    /// together, keeping them the same length.
    /// </summary>
    private void RemoveSingleFromListOfDictionary(Dictionary<string, List<BoxParticleLifeTime>> setupDict)
    {
        if (setupDict.ContainsKey("Ash") && setupDict["Ash"].Count > 0)
        {
            // Unity's == treats destroyed objects as null, so a particle destroyed elsewhere is
            // skipped but its slot is still removed.
            if(setupDict["Ash"][0] != null)
                Destroy(setupDict["Ash"][0].gameObject);
            setupDict["Ash"].RemoveAt(0);

            if(setupDict["Ethanol"][0] != null)
                Destroy(setupDict["Ethanol"][0].gameObject);
            setupDict["Ethanol"].RemoveAt(0);

            if(setupDict["Grain Meal"][0] != null)
                Destroy(setupDict["Grain Meal"][0].gameObject);
            setupDict["Grain Meal"].RemoveAt(0);

            if(setupDict["Red Grain"][0] != null)
                Destroy(setupDict["Red Grain"][0].gameObject);
            setupDict["Red Grain"].RemoveAt(0);

            if(setupDict["Green Grain"][0] != null)
                Destroy(setupDict["Green Grain"][0].gameObject);
            setupDict["Green Grain"].RemoveAt(0);

            if(setupDict["Red Grass"][0] != null)
                Destroy(setupDict["Red Grass"][0].gameObject);
            setupDict["Red Grass"].RemoveAt(0);

            if(setupDict["Green Grass"][0] != null)
                Destroy(setupDict["Green Grass"][0].gameObject);
            setupDict["Green Grass"].RemoveAt(0);

            if(setupDict["Gold Fuel"][0] != null)
                Destroy(setupDict["Gold Fuel"][0].gameObject);
            setupDict["Gold Fuel"].RemoveAt(0);

            if(setupDict["Capacitors"][0] != null)
                Destroy(setupDict["Capacitors"][0].gameObject);
            setupDict["Capacitors"].RemoveAt(0);

            if(setupDict["Steel Plates"][0] != null)
                Destroy(setupDict["Steel Plates"][0].gameObject);
            setupDict["Steel Plates"].RemoveAt(0);

            if(setupDict["Oil"][0] != null)
                Destroy(setupDict["Oil"][0].gameObject);
            setupDict["Oil"].RemoveAt(0);

            if(setupDict["Gold"][0] != null)
                Destroy(setupDict["Gold"][0].gameObject);
            setupDict["Gold"].RemoveAt(0);

            if(setupDict["Iron"][0] != null)
                Destroy(setupDict["Iron"][0].gameObject);
            setupDict["Iron"].RemoveAt(0);

            if(setupDict["Coal"][0] != null)
                Destroy(setupDict["Coal"][0].gameObject);
            setupDict["Coal"].RemoveAt(0);

            if(setupDict["Crude Oil"][0] != null)
                Destroy(setupDict["Crude Oil"][0].gameObject);
            setupDict["Crude Oil"].RemoveAt(0);

            if(setupDict["Gold Ore"][0] != null)
                Destroy(setupDict["Gold Ore"][0].gameObject);
            setupDict["Gold Ore"].RemoveAt(0);

            if(setupDict["Iron Ore"][0] != null)
                Destroy(setupDict["Iron Ore"][0].gameObject);
            setupDict["Iron Ore"].RemoveAt(0);

            if(setupDict["Coal Ore"][0] != null)
                Destroy(setupDict["Coal Ore"][0].gameObject);
            setupDict["Coal Ore"].RemoveAt(0);
        }
    }

    /// <summary>
    /// Repeats the setup so a call made before this component's Awake still finds every key.
    /// </summary>
    public void AddParticlesFromBox(Box aBox)
    {
        SetupDictionary(_typeToBoxParticleTake);
        SetupDictionary(_typeToBoxParticleGive);

        // Example: with 2 crate makers the cap is 16, so a 17th box is refused because 16 >= 16,
        // and its particles are destroyed instead of pooled. With no crate makers, two boxes fit.
        if (_typeToBoxParticleTake["Ash"].Count >= (_crateMakers.Count * 7 + 2))
        {
            aBox.DestroyParticles();
            return;
        }

        // The take group of GetBoxParticle calls runs with _particleTake true and the give group
        // with it false, feeding the same type names into the two sets. The box is left with the
        // flag false.
        aBox._particleTake = true;
        _typeToBoxParticleTake["Ash"].Add(aBox.GetBoxParticle("Ash"));
        _typeToBoxParticleTake["Ethanol"].Add(aBox.GetBoxParticle("Ethanol"));
        _typeToBoxParticleTake["Grain Meal"].Add(aBox.GetBoxParticle("Grain Meal"));
        _typeToBoxParticleTake["Red Grain"].Add(aBox.GetBoxParticle("Red Grain"));
        _typeToBoxParticleTake["Green Grain"].Add(aBox.GetBoxParticle("Green Grain"));
        _typeToBoxParticleTake["Red Grass"].Add(aBox.GetBoxParticle("Red Grass"));
        _typeToBoxParticleTake["Green Grass"].Add(aBox.GetBoxParticle("Green Grass"));
        _typeToBoxParticleTake["Gold Fuel"].Add(aBox.GetBoxParticle("Gold Fuel"));
        _typeToBoxParticleTake["Capacitors"].Add(aBox.GetBoxParticle("Capacitors"));
        _typeToBoxParticleTake["Steel Plates"].Add(aBox.GetBoxParticle("Steel Plates"));
        _typeToBoxParticleTake["Oil"].Add(aBox.GetBoxParticle("Oil"));
        _typeToBoxParticleTake["Gold"].Add(aBox.GetBoxParticle("Gold"));
        _typeToBoxParticleTake["Iron"].Add(aBox.GetBoxParticle("Iron"));
        _typeToBoxParticleTake["Coal"].Add(aBox.GetBoxParticle("Coal"));
        _typeToBoxParticleTake["Crude Oil"].Add(aBox.GetBoxParticle("Crude Oil"));
        _typeToBoxParticleTake["Gold Ore"].Add(aBox.GetBoxParticle("Gold Ore"));
        _typeToBoxParticleTake["Iron Ore"].Add(aBox.GetBoxParticle("Iron Ore"));
        _typeToBoxParticleTake["Coal Ore"].Add(aBox.GetBoxParticle("Coal Ore"));

        aBox._particleTake = false;
        _typeToBoxParticleGive["Ash"].Add(aBox.GetBoxParticle("Ash"));
        _typeToBoxParticleGive["Ethanol"].Add(aBox.GetBoxParticle("Ethanol"));
        _typeToBoxParticleGive["Grain Meal"].Add(aBox.GetBoxParticle("Grain Meal"));
        _typeToBoxParticleGive["Red Grain"].Add(aBox.GetBoxParticle("Red Grain"));
        _typeToBoxParticleGive["Green Grain"].Add(aBox.GetBoxParticle("Green Grain"));
        _typeToBoxParticleGive["Red Grass"].Add(aBox.GetBoxParticle("Red Grass"));
        _typeToBoxParticleGive["Green Grass"].Add(aBox.GetBoxParticle("Green Grass"));
        _typeToBoxParticleGive["Gold Fuel"].Add(aBox.GetBoxParticle("Gold Fuel"));
        _typeToBoxParticleGive["Capacitors"].Add(aBox.GetBoxParticle("Capacitors"));
        _typeToBoxParticleGive["Steel Plates"].Add(aBox.GetBoxParticle("Steel Plates"));
        _typeToBoxParticleGive["Oil"].Add(aBox.GetBoxParticle("Oil"));
        _typeToBoxParticleGive["Gold"].Add(aBox.GetBoxParticle("Gold"));
        _typeToBoxParticleGive["Iron"].Add(aBox.GetBoxParticle("Iron"));
        _typeToBoxParticleGive["Coal"].Add(aBox.GetBoxParticle("Coal"));
        _typeToBoxParticleGive["Crude Oil"].Add(aBox.GetBoxParticle("Crude Oil"));
        _typeToBoxParticleGive["Gold Ore"].Add(aBox.GetBoxParticle("Gold Ore"));
        _typeToBoxParticleGive["Iron Ore"].Add(aBox.GetBoxParticle("Iron Ore"));
        _typeToBoxParticleGive["Coal Ore"].Add(aBox.GetBoxParticle("Coal Ore"));
    }

    /// <summary>
    /// Works as a round robin: the front particle moves to the back and is returned, so repeated
    /// calls for one type cycle through every pooled box. Example: [A,B,C] returns A and becomes
    /// [B,C,A]. The particle stays in the pool; null comes back for an unknown type or an empty
    /// list.
    /// </summary>
    public BoxParticleLifeTime GetParticleOfType(bool take, string type)
    {
        if (take)
        {
            if (_typeToBoxParticleTake.ContainsKey(type) && _typeToBoxParticleTake[type].Count > 0)
            {
                _particleCache = _typeToBoxParticleTake[type][0];
                _typeToBoxParticleTake[type].RemoveAt(0);
                _typeToBoxParticleTake[type].Add(_particleCache);
                return _particleCache;
            }
        }
        else
        {
            if (_typeToBoxParticleGive.ContainsKey(type) && _typeToBoxParticleGive[type].Count > 0)
            {
                _particleCache = _typeToBoxParticleGive[type][0];
                _typeToBoxParticleGive[type].RemoveAt(0);
                _typeToBoxParticleGive[type].Add(_particleCache);
                return _particleCache;
            }
        }

        return null;
    }
}
