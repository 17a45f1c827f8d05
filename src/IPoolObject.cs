/// <summary>
/// Contract for pooled objects, released through a single ReleaseObject call.
/// </summary>
public interface IPoolObject
{
    void ReleaseObject();
}
