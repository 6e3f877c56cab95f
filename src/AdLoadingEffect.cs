/*
 * Spins a loading image 30 degrees every 0.05 seconds of unscaled time, about 600 degrees a
 * second, so it keeps turning while the game is paused.
 */
using UnityEngine;

public class AdLoadingEffect : MonoBehaviour
{
	public GameObject loadingImage;
	float rotateTimer;
	float angle = 30.0f;

	void Update() {
		rotateTimer -= Time.unscaledDeltaTime;

		if (rotateTimer < 0) {
			rotateTimer = 0.05f;
			loadingImage.gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, loadingImage.gameObject.transform.eulerAngles.z + angle);
		}

	}

}
