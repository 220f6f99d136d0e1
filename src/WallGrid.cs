/*
 * Counts wall blocks placed on one grid. Once the quota is reached it switches off its child grid
 * elements and sets Ready, which GameController polls.
 */
using UnityEngine;

public class WallGrid : MonoBehaviour {

    public bool Ready;
    [SerializeField]
    private int m_NumberOfBlocks;
    private int m_BlocksPlaced;

    /// <summary>
    /// Checking also uses up a slot. With m_NumberOfBlocks 3, the first three calls return true,
    /// the third also sets Ready, and later calls return false.
    /// </summary>
    public bool CanPlace()
    {
        if (m_BlocksPlaced < m_NumberOfBlocks)
        {
            m_BlocksPlaced++;
            CheckForReady();
            return true;
        }
        return false;
    }

    private void CheckForReady()
    {
        if (m_BlocksPlaced >= m_NumberOfBlocks)
        {
            WallGridElement[] elements = GetComponentsInChildren<WallGridElement>();
            foreach(WallGridElement element in elements)
            {
                element.TurnOff();
            }
            Ready = true;
        }
    }
}
