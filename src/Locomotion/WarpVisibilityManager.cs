/*
 * Turns a fixed list of scene objects on or off by index from a warp point's flag array.
 */
using UnityEngine;

namespace Locomotion
{
    public class WarpVisibilityManager : MonoBehaviour
    {
        public GameObject[] m_visibleObjects = new GameObject[0];

        public void UpdateVisibility(bool[] visibilityList)
        {
            // Mismatched lengths only warn; the shorter length bounds the loop, so extra objects
            // keep their state and extra flags are ignored.
            if (visibilityList.Length != m_visibleObjects.Length)
            {
                Debug.LogWarning("trying to update array but not all elements are accounted for.");
            }

            for (int i = 0; i < Mathf.Min(visibilityList.Length, m_visibleObjects.Length); i++)
            {
                m_visibleObjects[i].SetActive(visibilityList[i]);
            }
        }
    }
}
