using UnityEngine;

public class LaserPointer : MonoBehaviour {

    public ParticleSystem[] ps;

    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
	  
    }

    /// <summary>
    /// Needs two particle systems. A size of 0 gives start sizes of 1 and 1; a size of 0.4 gives
    /// 2.2 and 2.4.
    /// </summary>
    public void SetPointerSize(float size)
    {
        ps[0].startSize = 1 + size * 3;
        ps[1].startSize = 1 + size * 3.5f;
    }
}
