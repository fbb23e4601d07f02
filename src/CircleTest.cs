/*
 * Each frame copies obj[1] onward into arc, skipping obj[0], and draws two arcs through a
 * LineRenderer. The first arc is centred on arc[1] with radius |arc[0]−arc[1]| and runs from 180°
 * down to 0°. The second is centred on arc[2] with radius |arc[2]−arc[3]| and runs from 180° up to
 * 450°, so obj needs at least five entries. The step is 90/smoothness degrees, with smoothness
 * clamped to at least 1. With smoothness 2, the first arc adds 135, 90, 45 and 0, the second adds
 * 225 through 450, and the line gets 11 points. Only x and y are set, so z is 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class CircleTest : MonoBehaviour {

    public Transform[] obj;
    public float smoothLine = 0f;
    private Vector3[] arc;
    LineRenderer lineRenderer;

    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        arc = new Vector3[obj.Length - 1];
    }

    void Update()
    {
        for (int i = 1; i < obj.Length; i++)
        {
            arc[i - 1] = obj[i].position;
        }

        Vector3[] c1 = MakeSmoothCircle(arc, smoothLine);
        lineRenderer.SetVertexCount(c1.Length);

        for (int i = 0; i < c1.Length; i++)
        {
            lineRenderer.SetPosition(i, c1[i]);
        }
    }

    private Vector3[] MakeSmoothCircle(Vector3[] arrayToCurve, float smoothness)
    {
        List<Vector3> curvedPoints;

        if (smoothness < 1.0f) smoothness = 1.0f;

        curvedPoints = new List<Vector3>();

        curvedPoints.Add(arrayToCurve[0]);
        int j = 0;
        float distance = Vector3.Distance(arrayToCurve[0], arrayToCurve[1]);
        while (true)
        {
            j++;
            float degree = 180 - j * 90 / smoothness;

            curvedPoints.Add(CircleEquation(arrayToCurve[1], distance, degree));
            if (degree <= 0)
                break;
        }

        j = 0;
        distance = Vector3.Distance(arrayToCurve[2], arrayToCurve[3]);
        while (true)
        {
            j++;
            float degree = 180 + j * 90 / smoothness;
            curvedPoints.Add(CircleEquation(arrayToCurve[2], distance, degree));
            if (degree >= 360 + 90)
                break;
        }

        return curvedPoints.ToArray();
    }

    private Vector3 CircleEquation(Vector3 pos, float length, float degree)
    {
        Vector3 temp = Vector3.zero;
        float cal = degree * Mathf.Deg2Rad;
        temp.x = pos.x + (length * Mathf.Cos(cal));
        temp.y = pos.y + (length * Mathf.Sin(cal));
        return temp;
    }
}
