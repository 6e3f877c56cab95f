/*
 * Stores one slot's display references and resets the item object's world rotation every frame.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class RouletteTarget : MonoBehaviour {

	public GameObject itemObject;
	public Image itemSprite;
	public Text itemNum;
	public Image frameSprite;
	public Canvas canvas;

	Vector3 rot;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Uses world angles rather than local ones, so the parent's spin is cancelled.
		itemObject.gameObject.transform.eulerAngles = Vector3.zero;
	}
}
