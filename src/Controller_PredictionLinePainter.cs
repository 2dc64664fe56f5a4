/*
 * On the master client, while the online display toggle is on, this asks the first child of the
 * PadContainer each frame to repaint its prediction line. Nothing happens while the container is
 * empty, and the painter itself skips the network call when the velocity hasn't changed.
 */
using UnityEngine;

public class Controller_PredictionLinePainter : MonoBehaviour
{
    Vector3 pre_MoveVector = Vector3.zero;

    private PadContainer padContainerChildren;
    private PhotonView photonView;
    private OnlinePredictionLine_DomainService domainService;

    // Start is called before the first frame update
    void Start()
    {
        padContainerChildren = FindObjectOfType<PadContainer>();
        photonView = GetComponent<PhotonView>();
        domainService = FindObjectOfType<OnlinePredictionLine_DomainService>();
    }

    // Update is called once per frame
    void Update()
    {
        if (padContainerChildren.Count == 0) { return; }

        if (!PhotonNetwork.isMasterClient) { return; }

        if (!domainService.Is_Display) { return; }

        padContainerChildren[0].GetComponent<OnlinePainter_PredictionLine>().Paint();
    }
}
