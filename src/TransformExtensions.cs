/*
 * Position helpers for Transform: curved DOTween movement through a random bend point, child
 * instancing, single-axis setters, z placement in front of a camera, horizontal centering of
 * active children, and hierarchy depth.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public static class TransformExtensions
{
    public static Tween MoveBySpline(this Transform tr, Vector3 endPathPoint, float time)
    {
        // Keeps the current z so the move stays in the object's depth plane.
        endPathPoint = new Vector3(endPathPoint.x, endPathPoint.y, tr.position.z);

        return tr.DOPath(tr.GetPathToPosition(endPathPoint), time, PathType.CatmullRom).SetOptions(false);
    }

    public static Vector3[] GetPathToPosition(this Transform tr, Vector3 position)
    {
        int side = Random.Range(-1f, 1f) > 0f ? 1 : -1;

        Vector2 halfPath = (position - tr.position) / 2;

        Vector3[] path = new Vector3[2];

        // The bend point sits at the halfway x, and at the halfway y pushed by 0.5–1 times
        // halfPath.y to a random side. From (0,0) to (4,2), halfPath is (2,1), so the bend lands
        // at x 2 with y in 1.5..2 or 0..0.5. Moves with no change in y get no bend.
        path[0] = new Vector3(tr.position.x + halfPath.x, tr.position.y + halfPath.y + Random.Range(0.5f, 1f) * halfPath.y * side, position.z);
        path[1] = position;

        return path;
    }

    public static Transform InstantiateAsChild(this Transform tr, GameObject source)
    {
        var newInstance = Object.Instantiate(source);
        newInstance.transform.SetParent(tr);
        // Local scale and position are reset after parenting, so the new object sits at the
        // parent's origin at unit scale.
        newInstance.transform.localScale = Vector3.one;
        newInstance.transform.localPosition = Vector3.zero;
        return newInstance.transform;
    }

    public static void SetX(this Transform transform, float x)
    {
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }

    public static void SetY(this Transform transform, float y)
    {
        transform.position = new Vector3(transform.position.x, y, transform.position.z);
    }

    public static void SetZ(this Transform transform, float z)
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, z);
    }

    public static void SetTopZ(this Transform transform)
    {
        SetTopZ(transform, UnityEngine.Camera.main);
    }

    public static void SetTopZ(this Transform transform, UnityEngine.Camera camera)
    {
        SetZ(transform, camera.transform.position.z + 1f);
    }

    public static void AlignChildsByX(this Transform transform, float offset)
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }

        // Centers the row: 3 active children with offset 2 start at -2 and land at -2, 0 and 2;
        // inactive children keep their positions.
        var x = -(children.Count - 1) * offset / 2;

        foreach (var child in children)
        {
            child.localPosition = new Vector3(x, child.localPosition.y, child.localPosition.z);
            x += offset;
        }
    }

    public static int GetDepthLevel(this Transform transform)
    {
        // Unity's null check ends the recursion at the root's missing parent, so a root transform
        // returns 1.
        if (transform == null)
        {
            return 0;
        }
        return 1 + transform.parent.GetDepthLevel();
    }
}
