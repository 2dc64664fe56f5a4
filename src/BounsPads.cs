using UnityEngine;

/// <summary>
/// Holds settings only; no behaviour is defined.
/// </summary>
public class BounsPads : MonoBehaviour
{
    GameObject BounsPads0;
    int i;
    public TimeCount S;
    int n = 1;
    public int Howmanypad;
    public int TimeStart;
    // Start is called before the first frame update
    void Start()
    {

    }
}
