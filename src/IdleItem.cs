using UnityEngine;

/// <summary>
/// Something that plays an idle animation while it is available.
/// </summary>
public abstract class IdleItem : MonoBehaviour
{
    private bool _available;

    /// <summary>
    /// Setting true starts the idle things, false stops them; setting the same value again does
    /// nothing.
    /// </summary>
    public bool Available
    {
        set
        {
            if (_available == value) return;

            _available = value;
            if (_available) StartIdleThings();
            else StopIdleThings();
        }
    }

    public abstract void StartIdleThings();
    public abstract void StopIdleThings();
}
