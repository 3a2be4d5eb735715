/*
 * Two seconds after start, the launch image's colour is set every frame to white with an alpha of
 * half the frame time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LaunchImage : MonoBehaviour {

    bool isHide;

    void Start() {
        StartCoroutine("hideLaunchImage");
    }

    IEnumerator hideLaunchImage() {
        yield return new WaitForSeconds(2);
        isHide = true;
        StopCoroutine("hideLaunchImage");
    }

    void Update() {
        if (isHide) {
            // The alpha is recomputed from the frame time each frame, not accumulated; at 60 fps
            // it is about 0.008.
            GetComponent<Image>().color = new Color(1, 1, 1, Time.deltaTime / 2);
        }
    }
}
