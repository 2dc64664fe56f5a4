/*
 * On enable, moves itself under the first PadContainer found; Owner reads the owner of its
 * PhotonView.
 */
using UnityEngine;

public class PadContainerChild : MonoBehaviour
{
    public PhotonPlayer Owner
    {
        get
        {
            return GetComponent<PhotonView>().owner;
        }
    }

    void OnEnable()
    {
        PadContainer container = FindObjectOfType<PadContainer>();
        if (container != null)
        {
            transform.SetParent(container.transform);
        }
    }
}
