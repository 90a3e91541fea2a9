/*
 * Declares a Node struct that holds a lineage ID string, a parent ContainerHeap, its own Transform
 * and a dictionary of child heaps keyed by int. The constructor starts the child dictionary empty.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ContainerTree
{
    public struct Node
    {
        public string _lineageID;
        public ContainerHeap _parent;
        public Transform _selfTransformReference;
        public Dictionary<int, ContainerHeap> _children;

        public Node(ContainerHeap setParent, Transform setTransform, string nodeIDSet)
        {
            _lineageID = nodeIDSet;
            _selfTransformReference = setTransform;
            _parent = setParent;
            _children = new Dictionary<int, ContainerHeap>();
        }
    }
} 
