/*
 * Predicts the puck's straight path from its Rigidbody velocity and sends it to every client
 * through a Photon RPC. Each client draws it in the LineRenderer and may show a ghost pad. Paint
 * sends only when the velocity differs from the last one sent, so a caller may invoke it each
 * frame. The path advances in velocity-sized steps, each clamped to the table rectangle, and ends
 * at the first point on a wall. If that point lies on the local player's end wall, the ghost pad
 * is placed where the last segment crosses the pad line. Clear sends an RPC that empties the line
 * and hides the pad everywhere.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnlinePainter_PredictionLine : MonoBehaviour
{
    /// <summary>
    /// These are the table bounds in world x and z; a path ends when a point lands exactly on one
    /// of these values.
    /// </summary>
    private const float Left = -2.675f;
    private const float Right = 2.675f;
    private const float Top = 1.545f;
    private const float Bottom = -1.545f;
    private const float GhostPadPosition_y = 0.15f;
    private const float GhostPadMasterPosition_z = -1.245f;
    private const float GhostPadGuestPosition_z = 1.245f;

    private Rigidbody moveObject_Rigidbody;
    private LineRenderer lineRenderer;
    private PhotonView photonView;

    Vector3 pre_MoveVector = Vector3.zero;

    private void Start()
    {
        photonView = GetComponent<PhotonView>();
        
    }

    public void Paint()
    {
        // Unity's Vector3 equality is approximate, so tiny velocity changes don't trigger a
        // resend.
        if(pre_MoveVector == Get_MoveVector) { return; }

        // AllViaServer routes the call through the server to every client, this one included, so
        // all draw the same points.
        photonView.RPC(
            "Paint_PredictionLine"
            , PhotonTargets.AllViaServer
            , (object)Get_FuturePoint());

        // The velocity is remembered only after sending, so the next Paint compares against what
        // was last broadcast.
        pre_MoveVector = Get_MoveVector;
    }

    public void Clear()
    {
        photonView.RPC("ClearLine", PhotonTargets.AllViaServer);
    }

    private bool Try_DisplayGhostPad(Vector3[] points)
    {
        Debug.Log($"呼び出し\n マスタークライアント?：{PhotonNetwork.isMasterClient}");
        float ghostPadPositionZ;
        // Each client checks its own end wall, Bottom for the master and Top for the guest. The
        // exact float comparison works because Clamp_HockeyField writes these constants verbatim.
        if (PhotonNetwork.isMasterClient) { ghostPadPositionZ = Bottom; }
        else { ghostPadPositionZ = Top; }

        if (points[points.Length - 1].z != ghostPadPositionZ)
        {
            GetComponent<GhostPadDisplayer>().Hide_Pad();
            return false;
        }

        // The last segment's direction is extended to the pad line in front of the wall.
        Vector3 display_point = Get_GhostHockeyDisplayPosition(points[points.Length - 1], points[points.Length - 2]);
        GetComponent<GhostPadDisplayer>().Display_Pad(display_point);

        return true;
    }


    private Vector3 Get_GhostHockeyDisplayPosition(Vector3 to_point, Vector3 from_point)
    {
        float ghostPadPositionZ;
        if (PhotonNetwork.isMasterClient) { ghostPadPositionZ = GhostPadMasterPosition_z; }
        else { ghostPadPositionZ = GhostPadGuestPosition_z; }

        // x change per unit of z, so a path straight along z keeps its x.
        float slope_zx = (from_point.x - to_point.x) / (from_point.z - to_point.z);

        // Example for the master with a segment from (0, 0) to (1, -1.545): slope_zx = -1/1.545 ≈
        // -0.647, and x = 1 + 0.3·(-0.647) ≈ 0.806 at z -1.245.
        to_point = new Vector3(to_point.x + (ghostPadPositionZ - to_point.z) * slope_zx, to_point.y, ghostPadPositionZ);

        return to_point;
    }

    [PunRPC]
    private void Paint_PredictionLine (Vector3[] points)
    {
        lineRenderer = GetComponent<LineRenderer>();

        // positionCount is set first so the renderer uses exactly these points and no leftovers
        // from a longer earlier path.
        lineRenderer.positionCount = points.Length;
        lineRenderer.SetPositions(points);

        Try_DisplayGhostPad(points);
    }


    [PunRPC]
    private void ClearLine()
    {
        GetComponent<LineRenderer>().positionCount = 0;

        GetComponent<GhostPadDisplayer>().Hide_Pad();
    }


    private Vector3[] Get_FuturePoint()
    {
        List<Vector3> future_points = new List<Vector3>();

        if (moveObject_Rigidbody == null)
        {
            moveObject_Rigidbody = GetComponent<Rigidbody>();
        }

        Vector3 start_point = moveObject_Rigidbody.transform.position;
        Vector3 move_vector = moveObject_Rigidbody.velocity;

        future_points.Add(start_point);

        if (move_vector == Vector3.zero) { return future_points.ToArray(); }

        // Each step adds one more whole velocity vector to the start. Example from the origin with
        // velocity (1, 0, 0.5): the third step (3, 1.5) has x beyond Right and is clamped to
        // (2.675, 1.3375), which ends the loop.
        for (int mul = 1; true; mul++)
        {
            Vector3 to_point = start_point + move_vector * mul;

            Vector3 from_point = start_point + move_vector * (mul - 1);

            // The step is clamped along the line from from_point, so the point stays on the
            // predicted path where it meets the wall.
            Vector3 clamped_point = Clamp_HockeyField(to_point, from_point);

            future_points.Add(clamped_point);

            if (Get_IsCorner(clamped_point))
            {
                break;
            }
        }

        return future_points.ToArray();
    }



    private Vector3 Clamp_HockeyField(Vector3 to_point, Vector3 from_point)
    {
        float slope = (from_point.z - to_point.z) / (from_point.x - to_point.x);
        float intercept = to_point.z - (slope * to_point.x);
        // x change per unit of z, so a path straight along z keeps its x at an end wall.
        float slope_zx = (from_point.x - to_point.x) / (from_point.z - to_point.z);

        // Side walls place the point on the step's line z = slope·x + intercept at x = Left or
        // Right; in the example above that is 0.5·2.675 = 1.3375.
        if (to_point.x < Left)
        {
            to_point = new Vector3(Left, to_point.y, Left * slope + intercept);
        }
        else if (to_point.x > Right)
        {
            to_point = new Vector3(Right, to_point.y, Right * slope + intercept);
        }

        // Checked after the side walls too, so a step past a corner ends on the end wall it meets
        // first.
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


    private bool Get_IsCorner(Vector3 point)
    {
        // This uses exact comparison, so it is true for points Clamp_HockeyField moved onto a
        // wall, or points already exactly on one.
        return (point.x == Left || point.x == Right || point.z == Top || point.z == Bottom);
    }

    /// <summary>
    /// Reads the live velocity and caches the Rigidbody on first use.
    /// </summary>
    private Vector3 Get_MoveVector
    {
        get
        {
            if (moveObject_Rigidbody == null) { moveObject_Rigidbody = GetComponent<Rigidbody>(); }

            return moveObject_Rigidbody.velocity;
        }
    }

    private PhotonView PhotonView
    {
        get 
        { 
            return photonView ?? GetComponent<PhotonView>();
        }
    }
}
