/*
 * Turns touches inside screen rectangles set in the inspector into a 0-to-1 value for a horizontal
 * or vertical axis. Start copies the inspector settings into the fields that GetAxis reads. With
 * snap on, a hit returns 1 at once; with snap off, a static value ramps toward 1 while a rectangle
 * is touched and back toward 0 while the first touch is elsewhere.
 */
using System;
using UnityEngine;

public sealed class InputSystem : MonoBehaviour
{
    public enum Axis
    {
        Hor, Vert
    }

    /// <summary>
    /// The ramp rate in units per second: with snap off, going from 0 to 1 takes two seconds.
    /// </summary>
    private static float ratio = 0.5f;
    public Rect[] axisVert;
    public Rect[] axisHor;
    /// <summary>
    /// These refer to the same arrays as the inspector fields once Start has run.
    /// </summary>
    private Rect[] r_axisVert;
    private Rect[] r_axisHor;
    public bool snap = true;
    /// <summary>
    /// Static, so every InputSystem shares the snap flag and both ramped values; the last Start to
    /// run sets the flag.
    /// </summary>
    private static bool b_snap;
    private static float xMov, yMov;

    void Start()
    {
        b_snap = snap;
        r_axisVert = axisVert;
        r_axisHor = axisHor;
    }

    /// <summary>
    /// Every branch returns inside the loop, so only the first touch is checked. With no touches it
    /// returns 0 and leaves the ramped values unchanged. Rectangles are tested against touch
    /// positions, which are in screen pixels.
    /// </summary>
    public float GetAxis(Axis axis)
    {
        var touches = Input.touches;
        foreach (var t in touches)
        {
            if (axis == Axis.Vert)
            {
                for (int i = 0; i < r_axisVert.Length; i++)
                {
                    if (r_axisVert[i].Contains(t.position))
                    {
                        float v = 1;
                        // With snap on, a hit returns 1 without updating yMov, so a later switch
                        // to snap off ramps from the old value.
                        if (b_snap)
                            return v;

                        yMov = Mathf.MoveTowards(yMov, v, ratio * Time.deltaTime);

                        return yMov;
                    }
                }

                yMov = Mathf.MoveTowards(yMov, 0, ratio * Time.deltaTime);
                return yMov;
            }
            else if (axis == Axis.Hor)
            {
                for (int i = 0; i < r_axisHor.Length; i++)
                {
                    if (r_axisHor[i].Contains(t.position))
                    {
                        float v = 1;
                        if (b_snap)
                            return v;

                        xMov = Mathf.MoveTowards(xMov, v, ratio * Time.deltaTime);

                        return xMov;
                    }
                }

                xMov = Mathf.MoveTowards(xMov, 0, ratio * Time.deltaTime);
                return xMov;
            }
        }

        return 0;
    }
}
