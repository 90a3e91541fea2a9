/*
 * Builds a tree of containers linked by transfer tubes, rooted at this container, and from it
 * works out the network's item type and totals. BuildHeapFromTopNode creates the root node, and
 * GatherChildNodes follows tubes depth-first to containers that seek equilibrium.
 * SearchHeapForType picks a type for an empty root, then GatherContainersAndItems sums storage and
 * items over compatible containers and passes them to DistributeToList. Nodes are stored in each
 * visited heap's _nodeReference under lineage IDs and are read back from there during the walks.
 * Every visited heap is cleared when the build ends.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ContainerHeap : MonoBehaviour
{

    /// <summary>
    /// Node is a struct. Assigning a field such as _lineageID changes only that copy, while its
    /// dictionaries and lists are shared by every copy; that is why traversal reads nodes back from
    /// _nodeReference.
    /// </summary>
    public struct Node
    {
        public string _lineageIDOfParent;
        /// <summary>
        /// Instance IDs of the ancestors from the root down, followed by this container's own ID,
        /// joined as decimal strings. A root 100, child 200 and grandchild 300 give "100", "100200"
        /// and "100200300".
        /// </summary>
        public string _lineageID;
        public List<string> _lineageIDOfChildren;
        public ContainerHeap _parent;
        public ContainerHeap _myContainerHeap;
        public Dictionary<int, ContainerHeap> _children;
        /// <summary>
        /// Maps each child's instance ID to that child's lineage ID, which is the key for the
        /// child's node in the child's own _nodeReference.
        /// </summary>
        public Dictionary<int, string> _childrenlineageIDs;
        /// <summary>
        /// Ancestor heaps keyed by transform instance ID, used for cycle checks.
        /// _parentLineageOrdered holds the same heaps in order from the root to the parent, for
        /// building lineage IDs.
        /// </summary>
        public Dictionary<int, ContainerHeap> _parentLineage;
        public List<ContainerHeap> _parentLineageOrdered;
        public Node(ContainerHeap setParent, Transform setTransform, ContainerHeap setMyContinerHeap, string setLineageID, List<ContainerHeap> parentLineageOrderedSet, string setLineageIDOfParent)
        {
            _lineageIDOfParent = setLineageIDOfParent;
            _parentLineageOrdered = parentLineageOrderedSet;
            _lineageID = setLineageID;
            _myContainerHeap = setMyContinerHeap;
            _parent = setParent;
            _children = new Dictionary<int, ContainerHeap>();
            _childrenlineageIDs = new Dictionary<int, string>();
            _parentLineage = new Dictionary<int, ContainerHeap>();
            _lineageIDOfChildren = new List<string>();
        }
    }

    public BasicContainerStandalone _myContainer;

    /// <summary>
    /// This container's nodes keyed by lineage ID. A container reached along different paths has
    /// one node per path.
    /// </summary>
    public Dictionary<string, Node> _nodeReference = new Dictionary<string, Node>();
    
    /// <summary>
    /// Scratch buffer shared by both linking methods and reset before each ID is built.
    /// </summary>
    string childLineageIDBuilder = string.Empty;

    public bool CanNodeAddChild(Node parentNode, Node childNode)
    {
        // Rejects a link when either node is already an ancestor of the other, when both nodes are
        // the same container, or when the child is already a child. These are the cases where the
        // Add calls in NodeAddChild would throw on a duplicate key.
        if(childNode._parentLineage.ContainsKey(parentNode._myContainerHeap.transform.GetInstanceID()) || parentNode._parentLineage.ContainsKey(childNode._myContainerHeap.transform.GetInstanceID()) || parentNode._myContainerHeap.transform.GetInstanceID() == childNode._myContainerHeap.transform.GetInstanceID() 
            || parentNode._children.ContainsKey(childNode._myContainerHeap.transform.GetInstanceID()))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public bool ShouldCreateNodeForParent(Node parentNode)
    {
        // Called on the candidate child's heap. It rejects the candidate if it is already an
        // ancestor of parentNode, is parentNode's own container, or is already its child. This
        // blocks cycles along one path only, so a container reachable by two routes gets a node on
        // each route.
        if (parentNode._parentLineage.ContainsKey(transform.GetInstanceID()) || parentNode._myContainerHeap.transform.GetInstanceID() == transform.GetInstanceID()
            || parentNode._children.ContainsKey(transform.GetInstanceID()))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void NodeAddChild(Node parentNode, Node childNode)
    {
        // Unlike AddNewChildToParent, this links only the direct parent. The parent's own
        // ancestors are not copied into the child, and nothing is added to _childrenlineageIDs.
        childNode._parentLineage.Add(parentNode._myContainerHeap.transform.GetInstanceID(), parentNode._myContainerHeap);
        childNode._parentLineageOrdered.Add(parentNode._myContainerHeap);
        childNode._lineageIDOfParent = parentNode._lineageID;
        parentNode._children.Add(childNode._myContainerHeap.transform.GetInstanceID(), childNode._myContainerHeap);
        childLineageIDBuilder = string.Empty;
        foreach (ContainerHeap parentInLineage in childNode._parentLineageOrdered)
        {
            childLineageIDBuilder += parentInLineage.transform.GetInstanceID().ToString();
        }
        childLineageIDBuilder += childNode._myContainerHeap.transform.GetInstanceID().ToString();
        childNode._lineageID = childLineageIDBuilder;
        // An existing entry under this lineage ID is kept, not replaced.
        if(!childNode._myContainerHeap._nodeReference.ContainsKey(childLineageIDBuilder))
        {
            childNode._myContainerHeap._nodeReference.Add(childLineageIDBuilder, childNode);
        }
        parentNode._lineageIDOfChildren.Add(childLineageIDBuilder);
    }

    public void AddNewChildToParent(Node parentNode, Node childNode)
    {
        // childNode comes from CreateNewNode with empty lineage collections. It inherits every
        // ancestor of the parent, then the parent itself.
        foreach (int parentInstanceID in parentNode._parentLineage.Keys)
        {
            childNode._parentLineage.Add(parentInstanceID, parentNode._parentLineage[parentInstanceID]);
        }

        childNode._parentLineage.Add(parentNode._myContainerHeap.transform.GetInstanceID(), parentNode._myContainerHeap);
        foreach (ContainerHeap parent in parentNode._parentLineageOrdered)
        {
            childNode._parentLineageOrdered.Add(parent);
        }
        childNode._parentLineageOrdered.Add(parentNode._myContainerHeap);

        childNode._lineageIDOfParent = parentNode._lineageID;
        // Dictionary.Add throws on a duplicate child, and ShouldCreateNodeForParent rules that
        // case out beforehand.
        parentNode._children.Add(childNode._myContainerHeap.transform.GetInstanceID(), childNode._myContainerHeap);

        childLineageIDBuilder = string.Empty;
        foreach(ContainerHeap ancestor in childNode._parentLineageOrdered)
        {
            childLineageIDBuilder += ancestor.transform.GetInstanceID().ToString();
        }

        childLineageIDBuilder += childNode._myContainerHeap.transform.GetInstanceID().ToString();
        parentNode._childrenlineageIDs.Add(childNode._myContainerHeap.transform.GetInstanceID(), childLineageIDBuilder);
        childNode._lineageID = childLineageIDBuilder;
        // The child is stored only after its lineage ID is set, and this stored copy is the one
        // traversal reads. The caller's copy still holds the ID given by CreateNewNode.
        if (!childNode._myContainerHeap._nodeReference.ContainsKey(childLineageIDBuilder))
        {
            childNode._myContainerHeap._nodeReference.Add(childLineageIDBuilder, childNode);
        }
        parentNode._lineageIDOfChildren.Add(childLineageIDBuilder);

    }
    public Node CreateNewNode()
    {
        Node newNode = new Node(null, transform, this, transform.GetInstanceID().ToString(), new List<ContainerHeap>(), string.Empty);
        // Keyed by the bare instance ID; a later node of this container in the same build
        // replaces this entry.
        _nodeReference[transform.GetInstanceID().ToString()] = newNode;
        return newNode;
    }

    public Node CreateTopNode()
    {
        Node myNode = new Node(null, transform, this, transform.GetInstanceID().ToString(), new List<ContainerHeap>(), string.Empty);
        // Uses Add, not the indexer, so it throws if this heap still holds a root entry. The
        // finally block in BuildHeapFromTopNode prevents that by clearing every visited heap.
        _nodeReference.Add(transform.GetInstanceID().ToString(), myNode);
        return myNode;
    }

    public void Clear()
    {
        _nodeReference.Clear();
    }

    public void BuildHeapFromTopNode()
    {
        // Records every heap that gets a node, starting with the root, so the finally block can
        // clear them all even when the build throws.
        Dictionary<int, ContainerHeap> usedContainerHeaps = new Dictionary<int, ContainerHeap>();
        usedContainerHeaps.Add(transform.GetInstanceID(), this);
        try
        {
        ContainerHeap.Node topNode = CreateTopNode();
        GatherChildNodes(topNode, usedContainerHeaps);
        // Starts from the root's accepted types. This only has an effect when the root holds no
        // item type.
        SearchHeapForType(topNode, topNode, topNode._myContainerHeap._myContainer._acceptedTransferTypes);
        // Totals are rebuilt from zero. If no type is found, they stay zero and no distribution
        // runs.
        topNode._myContainerHeap._myContainer._totalNetworkStorage = 0;
        topNode._myContainerHeap._myContainer._totalNetworkContainedItems = 0;
        if(topNode._myContainerHeap._myContainer._singleItemType != string.Empty)
        {
            Dictionary<int, BasicContainerStandalone> containerDict = new Dictionary<int, BasicContainerStandalone>();
            Dictionary<int, BasicContainerStandalone> itemSuckerDict = new Dictionary<int, BasicContainerStandalone>();
            Dictionary<int, BasicContainerStandalone> itemPusherDict = new Dictionary<int, BasicContainerStandalone>();

            GatherContainersAndItems(containerDict, itemSuckerDict, itemPusherDict, topNode._myContainerHeap._myContainer, topNode);
            topNode._myContainerHeap._myContainer.DistributeToList(containerDict.Values.ToList(), itemPusherDict.Values.ToList(), itemSuckerDict.Values.ToList()
                , topNode._myContainerHeap._myContainer._totalNetworkContainedItems, topNode._myContainerHeap._myContainer._singleItemType, topNode._myContainerHeap._myContainer._totalNetworkStorage);
        }
        }
        finally
        {
        foreach (ContainerHeap nodeContainerHeap in usedContainerHeaps.Values)
        {
            nodeContainerHeap.Clear();
        }
        }
    }

    public void GatherContainersAndItems(Dictionary<int, BasicContainerStandalone> containerDict, Dictionary<int, BasicContainerStandalone> itemSuckerDict, Dictionary<int, BasicContainerStandalone> itemPusherDict,
        BasicContainerStandalone topNodeContainer, Node searchNode)
    {
        // A container reached along more than one path is counted only once. If any dictionary
        // already holds it, this branch stops.
        if (itemSuckerDict.ContainsKey(transform.GetInstanceID()) || itemPusherDict.ContainsKey(transform.GetInstanceID()) || containerDict.ContainsKey(transform.GetInstanceID()))
        {
            return;
        }
        // A container counts only if it holds the network type, or is empty and accepts that type.
        // For example, with Iron: an Iron container counts, and so does an empty container that
        // accepts Iron. A Coal container is skipped, together with everything beyond it on this
        // path.
        if (_myContainer._singleItemType != topNodeContainer._singleItemType)
        {
            if (_myContainer._singleItemType == string.Empty)
            {
                if (!_myContainer._acceptedTransferTypes.ContainsKey(topNodeContainer._singleItemType))
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
        // Capacity and contents add up on the root container, which is itself the first container
        // visited.
        topNodeContainer._totalNetworkStorage += _myContainer._maxItemAmount;
        topNodeContainer._totalNetworkContainedItems += _myContainer._itemAmount;
        // A container that forces items to others is classed as a pusher, even if it is also an
        // item sucker.
        if (_myContainer._forcesItemsToOtherContainers)
        {
            itemPusherDict.Add(transform.GetInstanceID(), _myContainer);
        }
        else if (_myContainer._itemSucker)
        {
            itemSuckerDict.Add(transform.GetInstanceID(), _myContainer);
        }
        else
        {
            containerDict.Add(transform.GetInstanceID(), _myContainer);
        }

        foreach (int childInstanceID in searchNode._children.Keys)
        {
            // Reads the child's stored node through its lineage ID. This must run before the heaps
            // are cleared, or the lookup throws KeyNotFoundException.
            searchNode._children[childInstanceID].GatherContainersAndItems(containerDict, itemSuckerDict, itemPusherDict, topNodeContainer, searchNode._children[childInstanceID]._nodeReference[searchNode._childrenlineageIDs[childInstanceID]]);
        }
    }

    public void SearchHeapForType(Node searchNode, Node topNode, Dictionary<string, bool> commonAcceptedTypes)
    {
        // Stops as soon as the root has a type, so the first match in depth-first order wins.
        if(topNode._myContainerHeap._myContainer._singleItemType != string.Empty)
        {
            return;
        }
        if(searchNode._myContainerHeap._myContainer._singleItemType != string.Empty)
        {
            // A typed container sets the root's type only if that type survived every narrowing on
            // the way down. The container's own accepted types are not applied.
            if (commonAcceptedTypes.ContainsKey(searchNode._myContainerHeap._myContainer._singleItemType))
            {
                topNode._myContainerHeap._myContainer._singleItemType = searchNode._myContainerHeap._myContainer._singleItemType;
            }
        }
        else
        {
            foreach (int childInstanceID in searchNode._children.Keys)
            {
                    // Narrows the set to types that this empty container also accepts. Example:
                    // the root accepts Iron and Coal, an empty child accepts only Iron, and a
                    // grandchild holds Coal. The grandchild receives just Iron, so Coal is not
                    // adopted.
                    Dictionary<string, bool> childrenCommonAcceptedTypes = commonAcceptedTypes.Keys.Intersect(searchNode._myContainerHeap._myContainer._acceptedTransferTypes.Keys).ToDictionary(x => x, x => true);

                    SearchHeapForType(searchNode._children[childInstanceID]._nodeReference[searchNode._childrenlineageIDs[childInstanceID]], topNode, childrenCommonAcceptedTypes);
            }
        }
    }

    /// <summary>
    /// Follows input tubes from containers that seek equilibrium and output tubes to them. Both
    /// check ShouldCreateNodeForParent for cycles.
    /// </summary>
    public void GatherChildNodes(Node parentNode, Dictionary<int, ContainerHeap> usedContainerHeaps)
    {

        foreach (TransferTubeSimple inputTransferTube in _myContainer._inputTransferTubeList)
        {
            // A null tube end, or a container without _attemptsEquilibrium, ends the walk along
            // that tube.
            if (inputTransferTube._inputContainer != null && inputTransferTube._inputContainer._attemptsEquilibrium
                && inputTransferTube._inputContainer._myContainerHeap.ShouldCreateNodeForParent(parentNode))
            {
                if (!usedContainerHeaps.ContainsKey(inputTransferTube._inputContainer.transform.GetInstanceID()))
                {
                    
                        // Registration only feeds the final Clear. It does not stop a container
                        // from being visited again on another path.
                        usedContainerHeaps.Add(inputTransferTube._inputContainer.transform.GetInstanceID(), inputTransferTube._inputContainer.transform.GetComponent<ContainerHeap>());

                    
                }

               // CreateNewNode returns empty lineage collections. AddNewChildToParent fills them
               // from parentNode before the walk continues from the child.
               Node childNode = inputTransferTube._inputContainer._myContainerHeap.CreateNewNode();
                    AddNewChildToParent(parentNode, childNode);
                    inputTransferTube._inputContainer._myContainerHeap.GatherChildNodes(childNode, usedContainerHeaps);
                    
            }
            
        }
        foreach (TransferTubeSimple outputTransferTube in _myContainer._outputTransferTubeList)
        {
            if (outputTransferTube._outputContainer != null && outputTransferTube._outputContainer._attemptsEquilibrium
                && outputTransferTube._outputContainer._myContainerHeap.ShouldCreateNodeForParent(parentNode))
            {
                if (!usedContainerHeaps.ContainsKey(outputTransferTube._outputContainer.transform.GetInstanceID()))
                {
                    usedContainerHeaps.Add(outputTransferTube._outputContainer.transform.GetInstanceID(), outputTransferTube._outputContainer.transform.GetComponent<ContainerHeap>());
                }

                Node childNode = outputTransferTube._outputContainer._myContainerHeap.CreateNewNode();
                AddNewChildToParent(parentNode, childNode);
                outputTransferTube._outputContainer._myContainerHeap.GatherChildNodes(childNode, usedContainerHeaps);
            }

        }
    }

}
