/*
 * Spawns bugs in swarms just outside a convex hull, as a coroutine that spreads its work over
 * frames. It sizes the wave from days passed and the plant count, then finds one free spot per
 * swarm by stepping outward from hull points. Around each spot it builds a half-unit grid and
 * draws distinct points from it. Finally it instantiates one of two bug prefabs at each point and
 * starts its dig-up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BugSpawner : MonoBehaviour
{
    public FindConvexHull _thisHull;
    private int _bugCount;
    private int _daysPassed;
    private int _swarmCount = 15;
    private float _placementRadius = 12.5f;
    public float _bugRadius = 0.5f;
    public string _bug0Name = "";
    public string _bug1Name = "";
    
    private List<GameObject> _currentAlienList = new List<GameObject>();

    public void SpawnBugs()
    {
        StartCoroutine(SpawnBugsCo());
    }

    private IEnumerator SpawnBugsCo()
    {
        Vector3 hullCentroid = _thisHull.GetCentroid(_thisHull._convexHullList);

        int plantCount = Camera.main.transform.root.GetComponent<PlayerPerspective>()._plantManager._plantDict.Count;

        // Example: 3 days and 16 plants give 3/1.5 = 2, plus 1.5*4 = 6, plus 3, for 11 bugs. The
        // result is clamped to 0..100.
        _bugCount = Mathf.Clamp((int)((float)_daysPassed / 1.5f) + (int)(1.5f * Mathf.Sqrt(plantCount)) + 3, 0, 100);
        int enemyBugHunger = (int)((float)_daysPassed / 2.0f) + 3;
        int enemyBugHealth = (int)((float)_daysPassed / 2.0f) + 1;

        // Rounds up so no swarm exceeds 15: 11 bugs give 1 swarm, and 31 give 3, holding 15, 15
        // and 1.
        int howManySwarms = _bugCount / _swarmCount;

        if ((_bugCount % _swarmCount) != 0)
            howManySwarms += 1;

        yield return new WaitForEndOfFrame();

        Dictionary<Vector3, Vector3> hullInfringedDict = new Dictionary<Vector3, Vector3>();
        List<Vector3> keyList = new List<Vector3>();
        List<Vector3> chosenPoints = new List<Vector3>();

        //  Iterate through convex hull points
        //    For each point iteratively expand the distance between point and centroid
        //    Mark each returned point as a "chosenPoint"
        foreach(Vector3 hullPoint in _thisHull._convexHullList)
        {
            // Skips duplicate hull points, which Add would reject; each distinct point stores a
            // unit direction away from the centroid.
            if(!hullInfringedDict.ContainsKey(hullPoint))
            {
                keyList.Add(hullPoint);
                hullInfringedDict.Add(hullPoint, (hullPoint - hullCentroid).normalized);
            }
        }

        if(keyList.Count > 0)
        {
            int _pointsChosen = 0;
            int setFails = 0;
            // Successes and failures both count toward the 200-attempt limit, so fewer spots than
            // swarms may be found, and then fewer bugs spawn.
            while (_pointsChosen < howManySwarms && setFails < 200)
            {
                Vector3 key = keyList[Random.Range(0, keyList.Count)];
                Vector3 distVect = hullInfringedDict[key];
                // The stored offset grows by one unit each time its point is picked, while the
                // check uses the value before that growth. The first pick therefore tests 20 units
                // out, the next 40, then 60.
                hullInfringedDict[key] = distVect + distVect.normalized;
                Vector3 checkPoint = key + (distVect * 20);

                // The test box measures 25 by 100 by 25 units, and a spot is accepted when it
                // touches at most one collider.
                if (Physics.OverlapBox(checkPoint, new Vector3(_placementRadius, 50, _placementRadius)).Length <= 1)
                {
                    chosenPoints.Add(checkPoint);
                    _pointsChosen++;
                }

                setFails++;

                yield return new WaitForEndOfFrame();
            }
        }
        else
            yield break;

        //  Generate a 50 by 50 grid of points at each "chosenPoint"
        Dictionary<Vector3, Dictionary<float, List<Vector3>>> coordinateDict = new Dictionary<Vector3, Dictionary<float, List<Vector3>>>();
        // 50 steps over the 25-unit width give a half-unit stride, so each grid stays inside the
        // checked box.
        float stepRate = (_placementRadius * 2.0f) / 50.0f;

        foreach (Vector3 point in chosenPoints)
        {
            Dictionary<float, List<Vector3>> subCoordinateDict = new Dictionary<float, List<Vector3>>();
            int xCount = 0;
            // Vector3.back is -z, so columns run in x from point.x - 12.5 to point.x + 12.0. Each
            // column starts at z + 12.5 and steps down to z - 12.0.
            Vector3 startingPoint = point - (Vector3.right * _placementRadius);
            
            while (xCount < 50)
            {
                List<Vector3> verticalList = new List<Vector3>();
                int yCount = 0;
                Vector3 startingPointY = startingPoint - (Vector3.back * _placementRadius);

                while (yCount < 50)
                {
                    verticalList.Add(startingPointY);
                    startingPointY += (Vector3.back * stepRate);
                    yCount++;
                }

                subCoordinateDict.Add(startingPoint.x, verticalList);
                startingPoint += (Vector3.right * stepRate);
                xCount++;

                yield return new WaitForEndOfFrame();
            }

            coordinateDict.Add(point, subCoordinateDict);
        }

        List<Vector3> bugSpawnPoints = new List<Vector3>();

        //  Generate randomized x and z axes pairs
        //    Pass the maximum number of bugs to be spawned in
        //    Add out those coordinates into a list "bugSpawnPoints"
        int spawnSets = 0;
        foreach(Vector3 point in chosenPoints)
        {
            // Only the last chosen spot takes the remainder, and a zero remainder means a full
            // swarm of 15.
            if(spawnSets == (chosenPoints.Count - 1))
            {
                int possibleBugsRemainder = _bugCount % _swarmCount;

                if (possibleBugsRemainder == 0)
                    possibleBugsRemainder = _swarmCount;

                for(int i = possibleBugsRemainder; i > 0; i--)
                {
                    // Each drawn point is removed, and an emptied column is dropped, so no point
                    // is used twice. The Count check stops drawing once all 2500 grid points are
                    // gone.
                    if (coordinateDict[point].Count > 0)
                    {
                        List<float> subListOfKeys = new List<float>();

                        foreach (float w in coordinateDict[point].Keys)
                        {
                            subListOfKeys.Add(w);
                        }

                        // Sorting gives the random index a fixed x order rather than the
                        // dictionary's enumeration order.
                        subListOfKeys.Sort();

                        int xIndex = Random.Range(0, subListOfKeys.Count);
                        float xAxis = subListOfKeys[xIndex];

                        int yIndex = Random.Range(0, coordinateDict[point][xAxis].Count);
                        Vector3 spawnPoint = coordinateDict[point][xAxis][yIndex];

                        bugSpawnPoints.Add(spawnPoint);

                        coordinateDict[point][xAxis].Remove(spawnPoint);

                        if (coordinateDict[point][xAxis].Count == 0)
                            coordinateDict[point].Remove(xAxis);
                    }
                }
            }
            else
            {
                for (int i = _swarmCount; i > 0; i--)
                {
                    if (coordinateDict[point].Count > 0)
                    {
                        List<float> subListOfKeys = new List<float>();

                        foreach (float w in coordinateDict[point].Keys)
                        {
                            subListOfKeys.Add(w);
                        }

                        subListOfKeys.Sort();

                        int xIndex = Random.Range(0, subListOfKeys.Count);
                        float xAxis = subListOfKeys[xIndex];

                        int yIndex = Random.Range(0, coordinateDict[point][xAxis].Count);
                        Vector3 spawnPoint = coordinateDict[point][xAxis][yIndex];

                        bugSpawnPoints.Add(spawnPoint);

                        coordinateDict[point][xAxis].Remove(spawnPoint);

                        if (coordinateDict[point][xAxis].Count == 0)
                            coordinateDict[point].Remove(xAxis);
                    }
                }
            }

            spawnSets++;

            yield return new WaitForEndOfFrame();
        }

        foreach(Vector3 spawnPoint in bugSpawnPoints)
        {
            GameObject newBug;
            //  Instantiate bugs with randomized x and z axes paired with the ConvexHull y axes they're based on
            if(Random.Range(0,2) == 0)
                newBug = Instantiate(Resources.Load(_bug0Name, typeof(GameObject)), spawnPoint, Quaternion.identity) as GameObject;
            else
                newBug = Instantiate(Resources.Load(_bug1Name, typeof(GameObject)), spawnPoint, Quaternion.identity) as GameObject;

            // Both prefabs must carry an Alien component for this call.
            newBug.GetComponent<Alien>().StartDigUpFromGround();

            yield return new WaitForEndOfFrame();
        }
    }
}
