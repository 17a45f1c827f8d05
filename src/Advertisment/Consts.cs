/*
 * Supplies the banner offset, which is zero on both axes.
 */
using UnityEngine;
namespace Advertisment
{
    public static class Consts
    {
        public static Vector2Int BannerOffset => Vector2Int.zero;
    }
}
