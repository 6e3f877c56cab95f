/*
 * Passes a scene name to SceneChange's FadeInOut or Curtain transition, always with true.
 */
using UnityEngine;

public class SceneChangeButton : MonoBehaviour {

	public void LoadScene(string scenename){
		SceneChange.FadeInOut (scenename, true);
	}

	public void LoadSceneCurtain(string scenename){
		SceneChange.Curtain (scenename, true);
	}
}
