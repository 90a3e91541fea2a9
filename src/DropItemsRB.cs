/*
 * Spawns random amounts of up to three item prefabs just above this object. Each gets a
 * rotation-locked Rigidbody, a random upward impulse and a ground-hit detector. When the root
 * object's Plant is a mutation-size plant, each item also takes that plant's growth multiplier and
 * mutation rate.
 */
using System;
using UnityEngine;

public class DropItemsRB : MonoBehaviour {
    public int _lowDropAmount0;
    public int _highDropAmount0;
    public GameObject _dropItem0;
    public int _lowDropAmount1;
    public int _highDropAmount1;
    public GameObject _dropItem1;
    public int _lowDropAmount2;
    public int _highDropAmount2;
    public GameObject _dropItem2;
    public void DropMyItems()
    {
        // A slot is skipped when its high amount is zero or less. The int Random.Range excludes
        // its maximum, so adding one makes the high amount reachable: low 1 and high 3 drop 1 to 3
        // items.
        if (_highDropAmount0 > 0)
        {
            for (int i = UnityEngine.Random.Range(_lowDropAmount0, _highDropAmount0 + 1); i > 0 ; i--)
            {
                DropSingleItem(_dropItem0);
            }
        }
        if (_highDropAmount1 > 0)
        {
            for (int i = UnityEngine.Random.Range(_lowDropAmount1, _highDropAmount1 + 1); i > 0; i--)
            {
                DropSingleItem(_dropItem1);
            }
        }
        if (_highDropAmount2 > 0)
        {
            for (int i = UnityEngine.Random.Range(_lowDropAmount2, _highDropAmount2 + 1); i > 0; i--)
            {
                DropSingleItem(_dropItem2);
            }
        }

    }

    public void DropSingleItem( GameObject dropItemPrefab)
    {
        // Spawned 0.2 units above this object's position with no rotation.
        GameObject _droppedItem = GameObject.Instantiate(dropItemPrefab, transform.position + new Vector3(0, 0.2f, 0), Quaternion.identity) as GameObject;
        _droppedItem.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        // Every component lies between 0.1 and 1, so after normalizing, the impulse of strength 15
        // points up and toward positive x and z.
        _droppedItem.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(0.1f, 1f), UnityEngine.Random.Range(0.1f, 1f), UnityEngine.Random.Range(0.1f, 1f)).normalized * 15, ForceMode.Impulse);
        _droppedItem.AddComponent<ItemDropHitDetect>();
        // Needs a Plant on the root object, and the copied values need an Item component on the
        // dropped prefab.
        if (transform.root.GetComponent<Plant>()._mutationSizePlant)
        {
            _droppedItem.GetComponent<S_Inventory.Item>()._growthRate = transform.root.GetComponent<Plant>()._growthMultiplier;
            _droppedItem.GetComponent<S_Inventory.Item>()._mutationhRate = transform.root.GetComponent<Plant>()._mutationRate;
        }
    }

}
