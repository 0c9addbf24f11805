using UnityEngine;
using DG.Tweening;

/// <summary>
/// Full-screen quad whose material alpha is tweened; the renderer stays disabled while alpha is 0.
/// </summary>
public class FadeToBlack : MonoBehaviour
{
    static FadeToBlack instance;
    static GameObject parentObject;

    [HideInInspector]
    public float alpha = 0f;

    Tweener tweenAlpha;

    Color initColor;

    Renderer renderer;

    /// <summary>
    /// Looks for an object named "FadeToBlack", creating a quad of that name when there is none; the
    /// quad has no FadeToBlack component, so the result can still be null.
    /// </summary>
    public static FadeToBlack GetInstance()
    {
        if (!instance)
        {
            parentObject = GameObject.Find("FadeToBlack");

            if (parentObject == null)
            {
                parentObject = GameObject.CreatePrimitive(PrimitiveType.Quad);
                parentObject.name = "FadeToBlack";
            }

            instance = parentObject.GetComponent<FadeToBlack>(); // We don't care if null
        }
        return instance;
    }

    void Start()
    {
        // The renderer is cached in Start, so fades must not run before Start.
        renderer = GetComponent<Renderer>();
        initColor = renderer.material.GetColor("_Color");

        renderer.enabled = false;
    }

    public void FadeIn(float duration, Ease ease = Ease.Linear)
    {
        // Already fully black with no fade running; no tween starts.
        if (alpha == 1f && tweenAlpha == null)
        {
            return;
        }

        // Only one alpha tween may run, so a fade started mid-way continues from the current
        // alpha.
        if (tweenAlpha != null)
        {
            tweenAlpha.Kill();
            tweenAlpha = null;
        }

        tweenAlpha = DOTween.To(() => alpha, x => alpha = x, 1f, duration)
            .SetEase(ease)
            .OnUpdate(() => UpdateAlpha());
    }

    public void FadeOut(float duration, Ease ease = Ease.Linear)
    {
        if (alpha == 0f && tweenAlpha == null)
        {
            return;
        } 

        if (tweenAlpha != null)
        {
            tweenAlpha.Kill();
            tweenAlpha = null;
        }

        tweenAlpha = DOTween.To(() => alpha, x => alpha = x, 0f, duration)
            .SetEase(ease)
            .OnUpdate(() => UpdateAlpha());
    }

    void UpdateAlpha()
    {
        const float alphaThreshold = 0f;
        // At exactly 0 the quad is hidden instead of drawn transparent.
        if (alpha == alphaThreshold)
        {
            renderer.enabled = false;
        }
        else
        {
            renderer.enabled = true;
            Color color = initColor;
            color.a = alpha;
            renderer.material.SetColor("_Color", color);
        }
    }

    /// <summary>
    /// Sets alpha at once; a running tween keeps changing it on its next update.
    /// </summary>
    public void SetAlpha(float alpha_)
    {
        alpha = alpha_;
        UpdateAlpha();
    }
}
