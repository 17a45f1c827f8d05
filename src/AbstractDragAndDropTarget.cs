using System.Linq;
using UnityEngine;

/// <summary>
/// A place where drag items are dropped; Compare tells whether it takes an item with this id.
/// </summary>
public abstract class AbstractDragAndDropTarget<T> : MonoBehaviour
{
    /// <summary>
    /// How far in front of the item the probe ray starts, so targets at any depth are found.
    /// </summary>
    private const float RayBackDistance = 1000f;

    public abstract bool Compare(T id);

    /// <summary>
    /// The nearest target along the view direction under the world position (x, y) that accepts
    /// the id, or null.
    /// </summary>
    public static U FindUnder<U>(Vector3 position, T id) where U : AbstractDragAndDropTarget<T>
    {
        Vector3 origin = new Vector3(position.x, position.y, position.z - RayBackDistance);

        return Physics.RaycastAll(origin, Vector3.forward)
            .OrderBy(hit => hit.distance)
            .Select(hit => hit.collider.GetComponentInParent<U>())
            .FirstOrDefault(target => target != null && target.Compare(id));
    }
}
