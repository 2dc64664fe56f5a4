using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws the puck's straight path, one point per second of its current velocity, until a point
/// lands on a wall. If the path ends on the Bottom wall, the ghost pad is shown where it crosses z
/// -1.245.
/// </summary>
public class Painter_PredictionLine : MonoBehaviour 
{
    private Rigidbody moveObject_Rigidbody;
    private LineRenderer lineRenderer;

    /// <summary>
    /// The field spans x from -2.675 to 2.675 and z from -1.545 to 1.545. Get_IsCorner compares
    /// exactly against these constants.
    /// </summary>
    private const float Left = -2.675f;
    private const float Right = 2.675f;
    private const float Top = 1.545f;
    private const float Bottom = -1.545f;
    private const float GhostPadPosition_y = 0.15f;
    private const float GhostPadPosition_z = -1.245f;

    private LocalPredictionLine_DomainService domainService;

    private void OnCollisionEnter(Collision collision)
    {
        Paint_PredictionLine();
    }

    public void Paint_PredictionLine()
    {
        domainService = FindObjectOfType<LocalPredictionLine_DomainService>();
            
        // A LocalPredictionLine_DomainService must be in the scene; it is looked up again on every
        // call.
        if (!domainService.Is_Display) { return; }

        lineRenderer = GetComponent<LineRenderer>();
        Vector3[] points = Get_FuturePoint();

        lineRenderer.positionCount = points.Length;
        lineRenderer.SetPositions(points);

        Try_DisplayGhostPad(points);
    }

    private bool Try_DisplayGhostPad (Vector3[] points)
    {
        // The exact float compare holds because Clamp_HockeyField writes Bottom itself into z.
        if (points[points.Length - 1].z != Bottom) 
        {
            GetComponent<GhostPadDisplayer>().Hide_Pad();

            return false; 
        }

        Vector3 display_point = Get_GhostHockeyDisplayPosition(points[points.Length-1], points[points.Length-2]);
        GetComponent<GhostPadDisplayer>().Display_Pad(display_point);

        return true;
    }


    private Vector3[] Get_FuturePoint()
    {
        List<Vector3> future_points = new List<Vector3>();

        moveObject_Rigidbody = GetComponent<Rigidbody>();

        Vector3 start_point = moveObject_Rigidbody.transform.position;
        Vector3 move_vector = moveObject_Rigidbody.velocity;

        future_points.Add(start_point);

        // A resting puck yields only its start point; otherwise the loop below could never reach a
        // wall.
        if (move_vector == Vector3.zero) { return future_points.ToArray(); }

        // Example: start (0,y,0) with velocity (1,0,1) gives (1,y,1), then (2,y,2), which is
        // clamped to (1.545,y,1.545) on Top, and the loop stops.
        for (int mul = 1 ; true ; mul ++)
        {
            Vector3 to_point = start_point + move_vector * mul;

            Vector3 from_point = start_point + move_vector * (mul - 1);

                Vector3 clamped_point = Clamp_HockeyField(to_point, from_point);

                future_points.Add(clamped_point);

                if (Get_IsCorner(clamped_point))
                {
                    break;
                }
        }

        return future_points.ToArray();
    }


    private Vector3 Clamp_HockeyField (Vector3 to_point, Vector3 from_point)
    {
        // Both points lie on the velocity line, so slope and intercept describe the whole step in
        // the x-z plane.
        float slope = (from_point.z - to_point.z) / (from_point.x - to_point.x);
        float intercept = to_point.z - (slope * to_point.x);
        // x change per unit of z, so a path straight along z keeps its x at an end wall.
        float slope_zx = (from_point.x - to_point.x) / (from_point.z - to_point.z);

        // Side walls are tested first; the end walls after them, so a step leaving through a corner
        // ends on the end wall it meets first.
        if (to_point.x < Left)
        {
            to_point = new Vector3(Left, to_point.y, Left * slope + intercept);
        }
        else if (to_point.x > Right)
        {
            to_point = new Vector3(Right, to_point.y, Right * slope + intercept);
        }

        if (to_point.z < Bottom)
        {
            to_point = new Vector3(to_point.x + (Bottom - to_point.z) * slope_zx, to_point.y, Bottom);
        }
        else if (to_point.z > Top)
        {
            to_point = new Vector3(to_point.x + (Top - to_point.z) * slope_zx, to_point.y, Top);
        }

        return to_point;
    }
        
    private Vector3 Get_GhostHockeyDisplayPosition(Vector3 to_point, Vector3 from_point)
    {
        // x change per unit of z, so a path straight along z keeps its x.
        float slope_zx = (from_point.x - to_point.x) / (from_point.z - to_point.z);

        // Projects the path onto z -1.245, 0.3 in front of the Bottom wall. For a path through the
        // origin with slope 1, x is -1.245.
        to_point = new Vector3(to_point.x + (GhostPadPosition_z - to_point.z) * slope_zx, to_point.y, GhostPadPosition_z);

        return to_point;
    }


    private bool Get_IsCorner(Vector3 point)
    {
        return (point.x == Left || point.x == Right || point.z == Top || point.z == Bottom);
    }


    public void ClearLine()
    {
        // lineRenderer is only assigned in Paint_PredictionLine, which must have run with the
        // toggle on.
        lineRenderer.positionCount = 0;

        GetComponent<GhostPadDisplayer>().Hide_Pad();
    }
}
