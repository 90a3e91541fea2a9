/*
 * Base component whose ActivateFunction does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class ItemFunction : MonoBehaviour
{
    public virtual void ActivateFunction()
    {
         
    }
}
