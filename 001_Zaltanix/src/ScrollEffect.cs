/*
 * Each frame, moves the renderer's main texture offset back and forth, scaled on each axis by the
 * X and Y scroll speeds.
 */
using UnityEngine;

public class ScrollEffect : MonoBehaviour {



    Renderer rend;
    public float XscrollSpeed = 0.5f;
    public float YscrollSpeed = 0.5f;
    private Vector2 scrollVector = Vector2.zero;

    void Start() {
        rend = GetComponent<Renderer>();
    }

    void Update() {
        // Sin(time/8)/4 swings between -0.25 and 0.25, with a period of 16π (about 50 seconds). At
        // a speed of 0.5 the offset spans ±0.125.
        float sinValue = Mathf.Sin(Time.time/8) / 4;
        scrollVector.x = XscrollSpeed * sinValue;
        scrollVector.y = YscrollSpeed * sinValue;
        rend.material.SetTextureOffset("_MainTex", scrollVector);

    }
}
