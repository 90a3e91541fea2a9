/*
 * Keeps a flattened convex hull, in the x-z plane, around every transform registered with it, and
 * hands out its points by index. Each transform contributes four points: its position offset by
 * localScale.x along its right axis and by localScale.z along its forward axis, in both
 * directions. Adding or removing a transform updates an angle table keyed by those points and
 * measured from the lowest, then leftmost, point. It then runs a Graham scan over the table and
 * pushes each hull point 3 units away from the hull's centroid. Field registers itself in its
 * Start, and callers walk the result with GetIndexAndHullPointDict and GetRandomValidIndex.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

//this class manages point list generation and sorting

public class FindConvexHull : MonoBehaviour
{
    /// <summary>
    /// Hull points in the order they are popped off the scan stack, each already moved 3 units
    /// outward; the index helpers wrap around this list.
    /// </summary>
    public List<Vector3> _convexHullList = new List<Vector3>();

    /// <summary>
    /// Anchor of the angle sort: the point with the smallest z, and on a tie the smallest x. Every
    /// angle in the table is measured from it.
    /// </summary>
    private Vector3 _lowestLeftMostVector = new Vector3();

    /// <summary>
    /// Maps each distinct flattened point to its angle from the anchor. Its keys are the full point
    /// set the hull is rebuilt from, since the hull list holds shifted points.
    /// </summary>
    private Dictionary<Vector3, float> _pointToAngleDict = new Dictionary<Vector3, float>();
    /// <summary>
    /// Registered transforms keyed by instance ID, so a transform added twice is stored once and
    /// can be added back when the hull shrinks.
    /// </summary>
    private Dictionary<int, Transform> _transformDict = new Dictionary<int, Transform>();

    void Start()
    {
    }

    /// <summary>
    /// Unregisters the transform, drops its four points from the angle table and rebuilds the hull
    /// from what remains. The points are found by exact key match, so the transform's position,
    /// rotation and scale must be as they were when it was added.
    /// </summary>
    public void RemoveTransformFromConvexHull(Transform aTransform)
    {
        if(_transformDict.ContainsKey(aTransform.GetInstanceID()))
        {
            _transformDict.Remove(aTransform.GetInstanceID());
        }

        // Same four points that AddTransformToConvexHull computes, so they can match the stored
        // keys.
        List<Vector3> cornersAsVectors = new List<Vector3>();
        cornersAsVectors.Add(aTransform.position + (aTransform.right * aTransform.localScale.x));
        cornersAsVectors.Add(aTransform.position - (aTransform.right * aTransform.localScale.x));
        cornersAsVectors.Add(aTransform.position + (aTransform.forward * aTransform.localScale.z));
        cornersAsVectors.Add(aTransform.position - (aTransform.forward * aTransform.localScale.z));

        // Flattened to y = 0, as AddTransformToConvexHull stores them.
        for (int ictr = 0; ictr < cornersAsVectors.Count; ictr++)
        {
            cornersAsVectors[ictr] = new Vector3(cornersAsVectors[ictr].x, 0, cornersAsVectors[ictr].z);
        }

        bool recalculateAngles = false;

        // Only points found in the table are removed, and the removal of the anchor is noted so a
        // new one can be picked.
        foreach(Vector3 point in cornersAsVectors)
        {
            if (_pointToAngleDict.ContainsKey(point))
            {
                _convexHullList.Remove(point);
                _pointToAngleDict.Remove(point);

                if (point == _lowestLeftMostVector)
                {
                    recalculateAngles = true;
                }
            }
        }

        // Picks a new anchor from the remaining hull list: lowest z first, ties broken by lowest
        // x. An empty list leaves the old anchor in place.
        if(recalculateAngles)
        {
            List<Vector3> newConvexPoints = new List<Vector3>();
            float lowestZ = float.PositiveInfinity;
            int countPoints = 0;
            // Maps list index to point for every point tied at the lowest z seen so far; a
            // strictly lower z clears it.
            Dictionary<int, Vector3> indexCenturion = new Dictionary<int, Vector3>();

            foreach (Vector3 point in _convexHullList)
            {
                if (point.z < lowestZ)
                {
                    lowestZ = point.z;
                    indexCenturion.Clear();
                    indexCenturion.Add(countPoints, point);
                }
                else if (point.z == lowestZ)
                {
                    indexCenturion.Add(countPoints, point);
                }
                countPoints++;
            }

            // With one candidate it becomes the anchor. With several, such as (3,0,0) and (1,0,0)
            // both at z 0, the one with x 1 wins.
            if (indexCenturion.Count == 1)
            {
                foreach (int key in indexCenturion.Keys)
                {
                    _lowestLeftMostVector = indexCenturion[key];
                }
            }
            else if (indexCenturion.Count > 1)
            {
                int indexOfX = 0;
                float lowestX = float.PositiveInfinity;

                foreach (int key in indexCenturion.Keys)
                {
                    if (indexCenturion[key].x < lowestX)
                    {
                        lowestX = indexCenturion[key].x;
                        indexOfX = key;
                    }
                }
                _lowestLeftMostVector = indexCenturion[indexOfX];
            }
        }

        // The hull list holds its points pushed outward, so no removed point is found in it; the
        // hull is built again from the points that are left.
        List<Vector3> remainingPoints = new List<Vector3>(_pointToAngleDict.Keys);
        // Both are cleared before the rebuild, because ConvexHull adds the anchor with
        // Dictionary.Add and appends its output to the hull list.
        _pointToAngleDict.Clear();
        _convexHullList.Clear();
        _convexHullList = ConvexHull(remainingPoints);

        // Fewer than three points cannot form a polygon, so registered transforms are added back
        // to restore a hull.
        if (_convexHullList.Count < 3)
        {
            if (_transformDict.Count == 1)
            {
                foreach (Transform value in _transformDict.Values)
                {
                    AddTransformToConvexHull(value);
                }
            }
            else if (_transformDict.Count > 1)
            {
                // At most three transforms are added back because the break fires after the third;
                // with five registered, only the first three enumerated return.
                int count = 0;
                foreach (Transform value in _transformDict.Values)
                {
                    AddTransformToConvexHull(value);
                    count++;

                    if (count > 2)
                    {
                        break;
                    }

                }
            }
        }
    }

    /// <summary>
    /// Registers the transform and merges its four points into the hull. The first transform builds
    /// the hull through ConvexHull. Later ones reuse the stored angle table and recompute every
    /// angle only when one of their points becomes the new anchor.
    /// </summary>
    public void AddTransformToConvexHull(Transform aTransform)
    {
        if(!_transformDict.ContainsKey(aTransform.GetInstanceID()))
        {
            _transformDict.Add(aTransform.GetInstanceID(), aTransform);
        }
        
        List<Vector3> cornersAsVectors = new List<Vector3>();
        // For position (10,0,5), no rotation and localScale (2,1,3), the four points are (12,0,5),
        // (8,0,5), (10,0,8) and (10,0,2).
        cornersAsVectors.Add(aTransform.position + (aTransform.right * aTransform.localScale.x));
        cornersAsVectors.Add(aTransform.position - (aTransform.right * aTransform.localScale.x));
        cornersAsVectors.Add(aTransform.position + (aTransform.forward * aTransform.localScale.z));
        cornersAsVectors.Add(aTransform.position - (aTransform.forward * aTransform.localScale.z));

        // An empty hull list means nothing is built yet, so the points take the full ConvexHull
        // path, which also picks the anchor.
        if (_convexHullList.Count == 0)
        {
            _convexHullList = ConvexHull(cornersAsVectors);
        }
        else
        {
            // Flattened to y = 0 so they match the keys ConvexHull stored.
            for (int ictr = 0; ictr < cornersAsVectors.Count; ictr++)
            {
                cornersAsVectors[ictr] = new Vector3(cornersAsVectors[ictr].x, 0, cornersAsVectors[ictr].z);
            }

            float lowestZ = float.PositiveInfinity;
            Vector3 lowestZVector = new Vector3();
            // Finds the new point with the smallest z; the strict comparison keeps the first of
            // several tied points.
            foreach (Vector3 vector in cornersAsVectors)
            {
                if (vector.z < lowestZ)
                {
                    lowestZ = vector.z;
                    lowestZVector = vector;
                }
            }

            bool needToRecalculateAngles = false;

            // A new anchor changes every angle, so the whole table is rebuilt. Otherwise the
            // existing angles stay valid and only the new points are added.
            if (lowestZVector.z < _lowestLeftMostVector.z)
            {
                needToRecalculateAngles = true;
                _lowestLeftMostVector = lowestZVector;
            }
            else if (lowestZVector.z == _lowestLeftMostVector.z && lowestZVector.x < _lowestLeftMostVector.x)
            {
                needToRecalculateAngles = true;
                _lowestLeftMostVector = lowestZVector;
            }

            if (!needToRecalculateAngles)
            {
                for (int jctr = 0; jctr < cornersAsVectors.Count; jctr++)
                {
                    // Points already in the table, such as a corner shared with an earlier
                    // transform, are skipped so Dictionary.Add does not throw.
                    if (!_pointToAngleDict.ContainsKey(cornersAsVectors[jctr]))
                    {
                        // Angle between the +x direction and the vector from the anchor to the
                        // point, in the range 0 to 180 degrees.
                        _pointToAngleDict.Add(cornersAsVectors[jctr], Vector3.Angle((_lowestLeftMostVector + new Vector3(1, 0, 0)) - (_lowestLeftMostVector), cornersAsVectors[jctr] - _lowestLeftMostVector));
                    }
                }
            }
            else
            {
                // Copies the old keys before clearing so they can be measured again from the new
                // anchor.
                List<Vector3> previousPoints = new List<Vector3>(_pointToAngleDict.Keys);
                _pointToAngleDict.Clear();
                _pointToAngleDict.Add(_lowestLeftMostVector, 0);

                // The anchor came from these corners, so it is found. Swapping it into slot 0 lets
                // the loop below start at 1 and skip it.
                int indexOfLowestLeftVect = cornersAsVectors.IndexOf(_lowestLeftMostVector);

                Vector3 firstCorner = cornersAsVectors[0];

                cornersAsVectors[0] = _lowestLeftMostVector;
                cornersAsVectors[indexOfLowestLeftVect] = firstCorner;

                for (int jctr = 1; jctr < cornersAsVectors.Count; jctr++)
                {
                    if (!_pointToAngleDict.ContainsKey(cornersAsVectors[jctr]))
                    {
                        _pointToAngleDict.Add(cornersAsVectors[jctr], Vector3.Angle((_lowestLeftMostVector + new Vector3(1, 0, 0)) - (_lowestLeftMostVector), cornersAsVectors[jctr] - _lowestLeftMostVector));
                    }
                }

                // Earlier points, the old anchor among them, are measured again from the new
                // anchor.
                for (int fctr = 0; fctr < previousPoints.Count; fctr++)
                {
                    if (!_pointToAngleDict.ContainsKey(previousPoints[fctr]))
                    {
                        _pointToAngleDict.Add(previousPoints[fctr], Vector3.Angle((_lowestLeftMostVector + new Vector3(1, 0, 0)) - (_lowestLeftMostVector), previousPoints[fctr] - _lowestLeftMostVector));
                    }
                }
            }

            // Rebuilt in ascending angle order, which the scan below depends on. Equal angles keep
            // their insertion order because OrderBy is stable.
            _pointToAngleDict = _pointToAngleDict.OrderBy(pair => pair.Value)
            .ToDictionary(pair => pair.Key, pair => pair.Value);

            List<Vector3> vectorToPolarAngleList = new List<Vector3>();

            foreach (Vector3 vector in _pointToAngleDict.Keys)
            {
                vectorToPolarAngleList.Add(vector);
            }

            vectorToPolarAngleList = vectorToPolarAngleList.Distinct().ToList();

            Stack<Vector3> convexPointStack = new Stack<Vector3>();

            // The first three sorted points seed the stack, with the anchor at angle 0 at the
            // bottom. At least three distinct points must be present here.
            convexPointStack.Push(vectorToPolarAngleList[0]);
            convexPointStack.Push(vectorToPolarAngleList[1]);
            convexPointStack.Push(vectorToPolarAngleList[2]);

            Debug.Log("initial stack vectors");
            Debug.Log(vectorToPolarAngleList[0]);
            Debug.Log(vectorToPolarAngleList[1]);
            Debug.Log(vectorToPolarAngleList[2]);
            Debug.Log("--------");

            // Graham scan: before each next point is pushed, the top is popped while the last two
            // stack points and the new point fail to turn counterclockwise. This also drops
            // collinear points.
            for (int ictr = 3; ictr < vectorToPolarAngleList.Count; ictr++)
            {
                Vector3 firstStackPoint = convexPointStack.Pop();
                Vector3 secondStackPoint = convexPointStack.Peek();
                convexPointStack.Push(firstStackPoint);

                // The loop stops once one item is left, so the bottom point, the anchor, stays on
                // the stack.
                while (convexPointStack.Count > 1 && ccw(secondStackPoint, firstStackPoint, vectorToPolarAngleList[ictr]) <= 0)
                {
                    convexPointStack.Pop();
                    firstStackPoint = convexPointStack.Pop();

                    if (convexPointStack.Count > 0)
                    {
                        secondStackPoint = convexPointStack.Peek();
                    }
                    convexPointStack.Push(firstStackPoint);
                }
                convexPointStack.Push(vectorToPolarAngleList[ictr]);
            }
            // Popping empties the stack in reverse, so the last point pushed comes first and the
            // anchor comes last.
            _convexHullList.Clear();

            while (convexPointStack.Count > 0)
            {
                _convexHullList.Add(convexPointStack.Pop());
            }

            //expand points outwards once
            Vector3 centroid = GetCentroid(_convexHullList);

            // Moves each point 3 units along its direction from the centroid; with the centroid at
            // the origin, (4,0,0) becomes (7,0,0). The centroid is taken once, before any point
            // moves.
            for (int pictr = 0; pictr < _convexHullList.Count; pictr++)
            {
                Vector3 outwardDir = (_convexHullList[pictr] - centroid).normalized;
                _convexHullList[pictr] = _convexHullList[pictr] + outwardDir * 3;
            }
        }
    }

    /// <summary>
    /// Gives twice the signed area of triangle p1, p2, p3 in the x-z plane: positive for a
    /// counterclockwise turn with x to the right and z upward, zero when collinear. For (0,0,0),
    /// (1,0,0), (1,0,1) it gives 1*1 - 0*1 = 1.
    /// </summary>
    public float ccw(Vector3 p1, Vector3 p2, Vector3 p3)
    {
        return (p2.x - p1.x) * (p3.z - p1.z) - (p2.z - p1.z) * (p3.x - p1.x);
    }

    /// <summary>
    /// Builds a hull from scratch: it flattens the list in place, moves the anchor to index 0,
    /// fills the angle table, sorts, runs the Graham scan and pushes the result outward. Lists of
    /// two or fewer points come back untouched, and lists with fewer than three distinct points
    /// come back flattened. Besides returning the hull, it appends it to _convexHullList and sets
    /// _lowestLeftMostVector.
    /// </summary>
    public List<Vector3> ConvexHull(List<Vector3> allPoints)
    {
        if (allPoints.Count > 2)
        {
            //make all into x,y center point
            for (int ictr = 0; ictr < allPoints.Count; ictr++)
            {
                // Changes the caller's list, which is also what the early return hands back.
                allPoints[ictr] = new Vector3(allPoints[ictr].x, 0, allPoints[ictr].z);
            }

            int N = allPoints.Count;
            List<Vector3> hull = new List<Vector3>();

            float lowestZ = float.PositiveInfinity;
            int countPoints = 0;
            // Index-to-point map of every point tied for the lowest z, kept so a tie can be broken
            // by x and the winner swapped by index.
            Dictionary<int, Vector3> indexCenturion = new Dictionary<int, Vector3>();
            
            foreach (Vector3 point in allPoints)
            {
                if(point.z < lowestZ)
                {
                    lowestZ = point.z;
                    indexCenturion.Clear();
                    indexCenturion.Add(countPoints, point);
                }
                else if(point.z == lowestZ)
                {
                    indexCenturion.Add(countPoints, point);
                }
                countPoints++;
            }

            // For (2,0,1), (0,0,1), (5,0,3), both z = 1 points are candidates; (0,0,1) at index 1
            // has the smaller x and is swapped with index 0.
            if(indexCenturion.Count == 1)
            {
                Vector3 firstPoint = allPoints[0];

                foreach(int key in indexCenturion.Keys)
                {
                    allPoints[0] = indexCenturion[key];
                    allPoints[key] = firstPoint;
                }
            }
            else if(indexCenturion.Count > 1)
            {
                int indexOfX = 0;
                float lowestX = float.PositiveInfinity;

                foreach(int key in indexCenturion.Keys)
                {
                    if(indexCenturion[key].x < lowestX)
                    {
                        lowestX = indexCenturion[key].x;
                        indexOfX = key;
                    }
                }

                Vector3 firstPoint = allPoints[0];

                allPoints[0] = indexCenturion[indexOfX];
                allPoints[indexOfX] = firstPoint;
            }

            //start at the base of the "triangle shape" of points

            Debug.Log("lowest point " + allPoints[0]);

            // Recorded so later AddTransformToConvexHull calls can compare new points against it.
            _lowestLeftMostVector = allPoints[0];

            // Dictionary.Add throws if the anchor is already a key, so the table must not already
            // hold this point.
            _pointToAngleDict.Add(allPoints[0], 0);

            Debug.Log("organize angles");

            for (int ictr = 1; ictr < allPoints.Count; ictr++)
            {
                if (!_pointToAngleDict.ContainsKey(allPoints[ictr]))
                {
                    // Measures the angle from the +x axis to the point, seen from the anchor. It
                    // lies between 0 and 180 because no point has a lower z than the anchor. With
                    // the anchor at (0,0,0), (0,0,2) gets 90 and (-1,0,1) gets 135. A repeated
                    // point keeps its first entry.
                    _pointToAngleDict.Add(allPoints[ictr], Vector3.Angle((allPoints[0] + new Vector3(1, 0, 0)) - (allPoints[0]), allPoints[ictr] - allPoints[0]));
                }
            }

            // With fewer than three distinct points there is no polygon, and the stack seeding
            // below needs three entries.
            if(_pointToAngleDict.Count < 3)
            {
                return allPoints;
            }

            //organize it by lowest angle to highest angle

            _pointToAngleDict = _pointToAngleDict.OrderBy(pair => pair.Value)
            .ToDictionary(pair => pair.Key, pair => pair.Value);

            List<Vector3> vectorToPolarAngleList = new List<Vector3>();

            Debug.Log("vectors and their angles");
            foreach (Vector3 vector in _pointToAngleDict.Keys)
            {
                Debug.Log(vector + " : " + _pointToAngleDict[vector]);
                vectorToPolarAngleList.Add(vector);
            }

            vectorToPolarAngleList = vectorToPolarAngleList.Distinct().ToList();

            Debug.Log("vectorToPolarAngleList count: " + vectorToPolarAngleList.Count);

            Stack<Vector3> convexPointStack = new Stack<Vector3>();

            convexPointStack.Push(vectorToPolarAngleList[0]);
            convexPointStack.Push(vectorToPolarAngleList[1]);
            convexPointStack.Push(vectorToPolarAngleList[2]);

            Debug.Log("initial stack vectors");
            Debug.Log(vectorToPolarAngleList[0]);
            Debug.Log(vectorToPolarAngleList[1]);
            Debug.Log(vectorToPolarAngleList[2]);
            Debug.Log("--------");

            for (int ictr = 3; ictr < vectorToPolarAngleList.Count; ictr++)
            {
                Vector3 firstStackPoint = convexPointStack.Pop();
                Vector3 secondStackPoint = convexPointStack.Peek();
                convexPointStack.Push(firstStackPoint);

                //criteria
                while (convexPointStack.Count > 1 && ccw(secondStackPoint, firstStackPoint, vectorToPolarAngleList[ictr]) <= 0)
                {
                    convexPointStack.Pop();
                    firstStackPoint = convexPointStack.Pop();

                    if(convexPointStack.Count > 0)
                    {
                        secondStackPoint = convexPointStack.Peek();
                    }
                    convexPointStack.Push(firstStackPoint);
                }
                convexPointStack.Push(vectorToPolarAngleList[ictr]);
            }

            List<Vector3> convexHullOrderedList = new List<Vector3>();

            // Same reverse pop order as in AddTransformToConvexHull: the anchor ends up last.
            while (convexPointStack.Count > 0)
            {
                convexHullOrderedList.Add(convexPointStack.Pop());
            }

            //expand points outwards once
            Vector3 centroid = GetCentroid(convexHullOrderedList);

            for (int pictr = 0; pictr < convexHullOrderedList.Count; pictr++)
            {
                Vector3 outwardDir = (convexHullOrderedList[pictr] - centroid).normalized;
                convexHullOrderedList[pictr] = convexHullOrderedList[pictr] + outwardDir * 3;

                // Appended rather than replacing, so the list keeps what it held. Callers clear it
                // first or assign the returned list to it.
                _convexHullList.Add(convexHullOrderedList[pictr]);
            }

            return convexHullOrderedList;
        }

        return allPoints;
    }

    /// <summary>
    /// Plain average of the points, used as the reference for the outward push.
    /// </summary>
    public Vector3 GetCentroid(List<Vector3> vectorList)
    {
        Vector3 centroid = Vector3.zero;

        foreach(Vector3 point in vectorList)
        {
            centroid += point;
        }

        return centroid / vectorList.Count;
    } 

    /// <summary>
    /// Returns a one-entry dictionary holding the neighbour of initialIndex in the hull list, keyed
    /// by its index and wrapping at both ends. With five points, index 4 stepping up gives {0: p0}
    /// and index 0 stepping down gives {4: p4}. An empty hull gives an empty dictionary.
    /// </summary>
    public Dictionary<int, Vector3> GetIndexAndHullPointDict(int initialIndex, bool increaseIndex)
    {
        Dictionary<int, Vector3> returnInfo= new Dictionary<int, Vector3>();

        if(increaseIndex)
        {

            Debug.Log("initial index: " + initialIndex);

            int checkIndex = initialIndex + 1;

            Debug.Log("new index: " + checkIndex);

            if (checkIndex < _convexHullList.Count)
            {
                returnInfo.Add(checkIndex, _convexHullList[checkIndex]);
                return returnInfo;
            }
            else if (_convexHullList.Count > 0)
            {
                returnInfo.Add(0, _convexHullList[0]);
                return returnInfo;
            }
        }
        else
        {
            int checkIndex = initialIndex -1;

            // Any result below zero or past the end wraps to the last point.
            if(checkIndex < _convexHullList.Count && checkIndex >= 0)
            {
                returnInfo.Add(checkIndex, _convexHullList[checkIndex]);
                return returnInfo;
            }
            else if(_convexHullList.Count > 0)
            {
                returnInfo.Add(_convexHullList.Count - 1, _convexHullList[_convexHullList.Count - 1]);
                return returnInfo;
            }
        }

        return returnInfo;
    }

    /// <summary>
    /// Random.Range with int arguments excludes its upper bound, so the result is a valid index; -1
    /// signals an empty hull.
    /// </summary>
    public int GetRandomValidIndex()
    {
        if (_convexHullList.Count > 0)
        {
            return UnityEngine.Random.Range(0, _convexHullList.Count);
        }

        return -1;
    }
}
