using UnityEngine;

public class MoveControll : MonoBehaviour {

    public float speed;
    
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Scaling by deltaTime makes speed mean units per second whatever the frame rate. Movement
        // is in local X and Y.
        float translation = Input.GetAxis("Vertical") * speed;
        float straffe = Input.GetAxis("Horizontal") * speed;
        translation *= Time.deltaTime;
        straffe *= Time.deltaTime;
        transform.Translate(straffe, translation, 0);
    }
}
