/*
 * Floats a notice up the screen and fades it out. Start places it at half the screen width and
 * three quarters of the height. Update raises it 1.5 units per frame until it passes seven eighths
 * of the height, then lowers the text alpha by 0.02 per frame in dark grey. The object is
 * destroyed when the alpha reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示
/// </summary>
public class Tips : MonoBehaviour
{
    /// <summary>
    /// 提示内容
    /// </summary>
    public string content;

    private float maxHeight;
    private bool isMove = true;
    private bool isTransparent;
    private Text text;

    void Start()
    {
        // Integer division applies here. A 1080-pixel screen gives a stop height of 945 and a
        // start of 810, so the rise takes 90 frames; from full alpha the fade then takes 50
        // frames.
        maxHeight = Screen.height / 8 * 7;
        transform.position = new Vector2(Screen.width / 2, Screen.height / 4 * 3);
        text = this.GetComponentInChildren<Text>();
        
    }

    void Update()
    {
        if (isMove)
        {
            transform.position += new Vector3(0, 1.5f);
            if (transform.position.y > maxHeight)
            {
                isTransparent = true;
                isMove = false;
            }
        }
        if (isTransparent)
        {
            float a = text.color.a;
            a -= 0.02f;
            text.color = new Color(50.0f / 255.0f, 50.0f / 255.0f, 50.0f / 255.0f, a);
            // Destroyed once the fade has run out, after the notice has stopped at the top.
            if (a <= 0)
            {
                Destroy(gameObject);
            }
        }
    }

    IEnumerator wait(float time)
    {
        yield return new WaitForSeconds(time);
    }
}
