/*
 * Pulses a sprite's colour between its starting colour, captured once in Start, and aimColor by
 * blending the two each frame with weights taken from the cosine of a steadily advancing phase.
 */
using System;
using UnityEngine;

public class BreathMoveColor : MonoBehaviour
{
	public Color aimColor;

	public SpriteRenderer spriteRendererTarget;

	private Action<Color> updateSprite;

	public float animationCurve;

	private Color defaultColor;

    /// <summary>
    /// 呼吸灯闪烁的速度
    /// </summary>
	public float speed;

	private void Start()
	{
		InitColor();
	}

	private void Update()
	{
		UpdateColor();
	}

	private void InitColor()
	{
		if (spriteRendererTarget != null)
		{
			updateSprite = UpdateUISprite;
            defaultColor = spriteRendererTarget.color;
		}
	}

	private void UpdateColor()
	{
        // Phase in radians grows by 2π·speed each second, so speed is full pulses per second.
        animationCurve += Time.deltaTime * Mathf.PI * 2f * speed;
    
        // 100π is fifty whole cycles, so the wrap leaves the cosine continuous.
        if (animationCurve > 314.15927f)
		{
            animationCurve -= 314.15927f;
		}
        float cosine = Mathf.Cos(animationCurve);
        // Cosine 1 gives the default colour, −1 gives aimColor; the weights always sum to one.
        float defaultWeight = 0.5f + cosine * 0.5f;
        float aimWeight = 0.5f - cosine * 0.5f;
        Color blendedColor = defaultColor * defaultWeight + aimColor * aimWeight;
        if (updateSprite != null)
		{
			updateSprite(blendedColor);
		}
	}

	private void UpdateUISprite(Color color)
	{
		spriteRendererTarget.color = color;
	}
}
