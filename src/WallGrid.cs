using UnityEngine;

/// <summary>
/// Counts placed blocks up to m_NumberOfBlocks and marks the grid Ready when full, which lets the
/// match start.
/// </summary>
public class WallGrid : MonoBehaviour {

    public bool Ready;
    [SerializeField]
    private int m_NumberOfBlocks;
    private int m_BlocksToPlace;

    /// <summary>
    /// Each true result uses up one slot. Once the count reaches the limit, it always returns
    /// false.
    /// </summary>
    public bool CanPlace()
    {
        if (m_BlocksToPlace < m_NumberOfBlocks)
        {
            m_BlocksToPlace++;
            CheckForReady();
            return true;
        }
        return false;
    }

    private void CheckForReady()
    {
        if (m_BlocksToPlace >= m_NumberOfBlocks)
        {
            WallGridElement[] grids = GetComponentsInChildren<WallGridElement>();
            foreach(WallGridElement grid in grids)
            {
                // Turns off the placement cells so no more blocks can be placed.
                grid.TurnOff();
            }
            Ready = true;
        }
    }
}
