using UnityEngine;

public class DestroyObject : MonoBehaviour {

    public float time;

	// Use this for initialization
	void Start () {
        // Destroys the object time seconds after Start. A time of 0 removes it at the end of the
        // frame.
        Destroy(gameObject, time);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
