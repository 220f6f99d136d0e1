using UnityEngine;

/// <summary>
/// One cell of a wall grid. A tap places a block here while the grid allows it.
/// </summary>
public class WallGridElement : MonoBehaviour {

    [SerializeField]
    private GameObject wallPrefab;

    public void OnTap()
    {
        if (transform.parent.GetComponent<WallGrid>().CanPlace())
        {
            Instantiate(wallPrefab, transform.position, Quaternion.identity);
            TurnOff();
        }
    }

    public void TurnOff()
    {
        gameObject.SetActive(false);
    }
}
