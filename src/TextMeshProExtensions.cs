/*
 * Applies the same pattern as the tk2d helpers to TextMeshPro: alpha, color or visible-character
 * count is either set at once or tweened linearly with DOTween. A positive time returns the tween
 * and fires completeCallback on completion. Otherwise the value is set immediately and null is
 * returned with no callback.
 */
using DG.Tweening;
using System;
using TMPro;

/// <summary>
/// Дополнительные действия для TextMeshPro
/// </summary>
public static class TextMeshProExtensions
{
    /// <summary>
    /// Изменить прозрачность
    /// </summary>
    /// <param name="alpha">Новое значение прозрачности</param>
    /// <param name="time">Продолжительность анимации</param>
    /// <param name="completeCallback">Обработчик завершения</param>
    public static Tween SetAlpha(this TextMeshPro textMesh, float alpha, float time = 0f, Action completeCallback = null)
    {
        if (time > 0f)
        {
            // Rebuilds the color from the current r, g and b on each update, so only alpha
            // changes.
            return DOTween.To(() => textMesh.color.a,
                newAlpha => textMesh.color = new UnityEngine.Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, newAlpha),
                alpha, time)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                // A null callback is allowed and is simply skipped.
                if (completeCallback != null)
                {
                    completeCallback();
                }
            });
        }

        // Zero or negative time lands here.
        textMesh.color = new UnityEngine.Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, alpha);

        return null;
    }

    /// <summary>
    /// Изменить цвет
    /// </summary>
    /// <param name="color">Новое значение цвета</param>
    /// <param name="time">Продолжительность анимации</param>
    /// <param name="completeCallback">Обработчик завершения</param>
    public static Tween SetColor(this TextMeshPro textMesh, UnityEngine.Color color, float time = 0f, Action completeCallback = null)
    {
        if (time > 0f)
        {
            // All channels move together toward the target color.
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

        textMesh.color = color;

        return null;
    }

    /// <summary>
    /// Изменить видимое число символов символов
    /// </summary>
    /// <param name="count">Новое кол-во видимых символов</param>
    /// <param name="time">Продолжительность анимации</param>
    /// <param name="completeCallback">Обработчик завершения</param>
    public static Tween SetMaxVisibleCharacters(this TextMeshPro textMesh, int count, float time = 0f, Action completeCallback = null)
    {
        if (time > 0f)
        {
            // Tweens an int, so characters appear one after another; for example, 0 to 20 over 2 s
            // reveals about ten per second.
            return DOTween.To(() => textMesh.maxVisibleCharacters,
                value => textMesh.maxVisibleCharacters = value,
                count, time)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    if (completeCallback != null)
                    {
                        completeCallback();
                    }
                });
        }

        // maxVisibleCharacters limits how many characters render, not the text itself.
        textMesh.maxVisibleCharacters = count;

        return null;
    }
}
