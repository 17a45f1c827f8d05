/*
 * Sets alpha or full color on tk2d sprites and text meshes, either at once or as a linear DOTween
 * tween. A positive time returns the running tween and calls completeCallback when it completes.
 * Zero or negative time applies the value immediately, returns null and never calls
 * completeCallback.
 */
using DG.Tweening;
using System;

/// <summary>
/// Дополнительные действия для TK2D объектов
/// </summary>
public static class TK2DExtensions
{
    /// <summary>
    /// Изменить прозрачность
    /// </summary>
    /// <param name="alpha">Новое значение прозрачности</param>
    /// <param name="time">Продолжительность анимации</param>
    /// <param name="completeCallback">Обработчик завершения</param>
    public static Tween SetAlpha(this tk2dBaseSprite sprite, float alpha, float time = 0f, Action completeCallback = null)
    {
        // Unity's bool conversion makes a destroyed sprite fail this test as well, so nothing is
        // set and null is returned.
        if (sprite)
        {
            if (time > 0f)
            {
                // Only alpha is tweened: the setter rebuilds the color from the sprite's current
                // r, g and b on each update, so color changes made during the fade are kept.
                return DOTween.To(() => sprite.color.a,
                    newAlpha => sprite.color = new UnityEngine.Color(sprite.color.r, sprite.color.g, sprite.color.b, newAlpha),
                    alpha, time)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    if (completeCallback != null)
                    {
                        completeCallback();
                    }
                });
            }

            // Reached only when time is not positive; the completion callback is not invoked on
            // this path.
            sprite.color = new UnityEngine.Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
        }

        return null;
    }

    /// <summary>
    /// Изменить прозрачность
    /// </summary>
    /// <param name="alpha">Новое значение прозрачности</param>
    /// <param name="time">Продолжительность анимации</param>
    /// <param name="completeCallback">Обработчик завершения</param>
    public static Tween SetAlpha(this tk2dTextMesh textMesh, float alpha, float time = 0f, Action completeCallback = null)
    {
        if (time > 0f)
        {
            // Same alpha-only tween as the sprite overload; for example, alpha 1 to 0 over 0.5 s
            // gives 0.5 at 0.25 s under linear ease.
            return DOTween.To(() => textMesh.color.a,
                newAlpha => textMesh.color = new UnityEngine.Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, newAlpha),
                alpha, time)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    if (completeCallback != null)
                    {
                        completeCallback();
                    }
                });
        }

        // Instant path: the alpha is set and null returned without calling completeCallback.
        textMesh.color = new UnityEngine.Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, alpha);

        return null;
    }

    /// <summary>
    /// Изменить цвет
    /// </summary>
    /// <param name="color">Новое значение цвета</param>
    /// <param name="time">Продолжительность анимации</param>
    /// <param name="completeCallback">Обработчик завершения</param>
    public static Tween SetColor(this tk2dBaseSprite sprite, UnityEngine.Color color, float time = 0f, Action completeCallback = null)
    {
        if (time > 0f)
        {
            // Tweens all four channels together, so r, g, b and a reach the target at the same
            // moment.
            return DOTween.To(() => sprite.color,
                newColor => sprite.color = newColor,
                color, time)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    if (completeCallback != null)
                    {
                        completeCallback();
                    }
                });
        }

        sprite.color = color;

        return null;
    }

    /// <summary>
    /// Изменить цвет
    /// </summary>
    /// <param name="color">Новое значение цвета</param>
    /// <param name="time">Продолжительность анимации</param>
    /// <param name="completeCallback">Обработчик завершения</param>
    public static Tween SetColor(this tk2dTextMesh textMesh, UnityEngine.Color color, float time = 0f, Action completeCallback = null)
    {
        if (time > 0f)
        {
            // Like the sprite SetColor, the whole color moves linearly toward the target.
            return DOTween.To(() => textMesh.color,
                newColor => textMesh.color = newColor,
                color, time)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    if (completeCallback != null)
                    {
                        completeCallback();
                    }
                });
        }

        // A time of zero or less sets the color at once, and the null return tells callers nothing
        // is animating.
        textMesh.color = color;

        return null;
    }
}
