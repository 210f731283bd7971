/*
 * Turns the begin phase of the first touch into an OnMouseDown message on whatever the ray from
 * this object's camera hits first. A successful hit stores Time.time, so later touches are ignored
 * for 0.05 s; touches that hit nothing do not start that pause.
 */
using System;
using UnityEngine;

[Serializable]
public class onMouseDown : MonoBehaviour
{
    public float saveTime;

    public onMouseDown()
    {
    }

    public virtual void Update()
    {
        if (Time.time > saveTime + 0.05f)
        {
            var hit = default(RaycastHit);
            if (Input.touchCount >= 1)
            {
                var ray = default(Ray);
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    var touchPosition = Input.GetTouch(0).position;
                    ray = camera.ScreenPointToRay(touchPosition);
                    if (Physics.Raycast(ray, out hit))
                    {
                        hit.transform.gameObject.SendMessage(
                            "OnMouseDown");
                        saveTime = Time.time;
                    }
                }
            }
        }
    }

    public virtual void Main()
    {
    }
}
