/*
 * Keeps a list of the PadContainerChild component on each direct child, rebuilt whenever the
 * children change, and exposes it through an indexer, Count and enumeration. A child without that
 * component adds a null entry, and the list order follows the transform's child order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PadContainer : MonoBehaviour, IEnumerable<PadContainerChild>
{
    private List<PadContainerChild> padList = new List<PadContainerChild>();

    public PadContainerChild this[int index]
    {
        get
        {
            return padList[index];
        }
    }

    public int Count
    {
        get
        {
            return padList.Count;
        }
    }

    private void Awake()
    {
        // Pads already under the container when it loads are listed too.
        OnTransformChildrenChanged();
    }

    private void OnTransformChildrenChanged()
    {
        // Clearing first keeps removed or reordered children from lingering in the list.
        padList.Clear();

        foreach (Transform child in transform)
        {
            padList.Add(child.GetComponent<PadContainerChild>());
        }

    }

    public IEnumerator<PadContainerChild> GetEnumerator()
    {
        return padList.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
