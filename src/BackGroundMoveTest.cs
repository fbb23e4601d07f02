/*
 * Scrolls every bgImg transform down by speed × deltaTime each frame. When one falls below y = -15
 * it wraps to y = 15 at a random integer x from -15 to 14, because the integer Random.Range
 * excludes its maximum.
 */
using UnityEngine;

public class BackGroundMoveTest : MonoBehaviour {


    public Transform[] bgImg;
    public float speed = 0;
    void Start() {

    }

    private void Update() {

        for (var i = 0; i < bgImg.Length; i++) {
            bgImg[i].localPosition = new Vector3(bgImg[i].localPosition.x,
                                                 bgImg[i].localPosition.y - (Time.deltaTime * speed),
                                                 bgImg[i].localPosition.z);

            if (bgImg[i].localPosition.y < -15) {
                bgImg[i].localPosition = new Vector3(Random.Range(-15, 15),
                                                 15f,
                                                 bgImg[i].localPosition.z);
            }
        }
    }
}
