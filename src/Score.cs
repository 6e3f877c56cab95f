/*
 * Holds a public integer current value and a private float working value.
 */
using UnityEngine;

public class Score : MonoBehaviour
{
	public int currentValue;

	float workValue;
}
