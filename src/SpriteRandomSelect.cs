/*
 * Assigns a randomly chosen entry of sprites to render each time the object is enabled.
 */
using UnityEngine;

public class SpriteRandomSelect : MonoBehaviour {
	
	public SpriteRenderer render;
	public Sprite[] sprites;
	// Use this for initialization

	void OnEnable () {
    render.sprite = sprites[ Random.Range( 0, sprites.Length ) ];
	}
}
