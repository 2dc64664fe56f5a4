/*
 * When this client joins a Photon room as master client, it spawns six "Physics Box" scene
 * objects. They form two columns of three, at x = -4.5 and x = 4.5, with y from 5.5 down to 3.5.
 * Only the master runs the spawn, so each box is created once for the room.
 */
using UnityEngine;

public class Demo2DJumpAndRun : MonoBehaviour
{
    #region Photon Callbacks

    void OnJoinedRoom()
    {
        if (PhotonNetwork.isMasterClient)
        {
            // Every box gets identity rotation, group 0 and no instantiation data.
            PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 5.5f, 0f), Quaternion.identity, 0, null);
            PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 4.5f, 0f), Quaternion.identity, 0, null);
            PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 3.5f, 0f), Quaternion.identity, 0, null);

            PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 5.5f, 0f), Quaternion.identity, 0, null);
            PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 4.5f, 0f), Quaternion.identity, 0, null);
            PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 3.5f, 0f), Quaternion.identity, 0, null);
        }
    }
    #endregion
}
