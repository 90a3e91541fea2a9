/*
 * An empty subclass that adds nothing to TrainMeshCombiner and behaves the same as it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClsScrollMeshCombiner : TrainMeshCombiner
{

}
