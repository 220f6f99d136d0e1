/*
 * Parses two colors and writes them to the first four vertices of this object's mesh, giving
 * vertices 0 and 2 one color and 1 and 3 the other. The mesh needs at least four vertices.
 */
using UnityEngine;

public class GradientBackground : MonoBehaviour
{
    private Color startColor;
    private Color endColor;

    void Start()
    {
        ColorUtility.TryParseHtmlString("#524fa1", out startColor);
        ColorUtility.TryParseHtmlString("#262262", out endColor);

        Mesh mesh = GetComponent<MeshFilter>().mesh;
        Color[] colors = new Color[mesh.vertices.Length];
        colors[0] = startColor;
        colors[1] = endColor;
        colors[2] = startColor;
        colors[3] = endColor;
        mesh.colors = colors;
    }
}
