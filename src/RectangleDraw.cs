/*
 * Builds a flat quad mesh the size of the object's BoxCollider2D at Start and renders it with the
 * Sprites/Default shader at the configured sorting order.
 */
using UnityEngine;

public class RectangleDraw : MonoBehaviour
{
    private BoxCollider2D m_Collider;

    private MeshFilter m_MeshFilter;

    public int m_SortingOrder;

    private void Start()
    {
        DrawObject();
    }

    private void Update()
    {
    }

    /// <summary>
    /// Requires a BoxCollider2D on the same object. The quad is centred on the object's origin and
    /// ignores the collider offset; for example, a 2 x 1 collider gives corners from (-1, -0.5) to
    /// (1, 0.5).
    /// </summary>
    private void DrawObject()
    {
        m_Collider = GetComponent<BoxCollider2D>();
        MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
        meshRenderer.material = new Material(Shader.Find("Sprites/Default"));
        m_MeshFilter = gameObject.AddComponent<MeshFilter>();
        float halfWidth = m_Collider.size.x / 2f;
        float halfHeight = m_Collider.size.y / 2f;
        Mesh mesh = new Mesh();
        // Corners run top-left, bottom-left, bottom-right, top-right; triangles 0-1-3 and 3-1-2
        // together cover the rectangle.
        Vector2[] corners = new Vector2[4]
        {
            new Vector2(-halfWidth, halfHeight),
            new Vector2(-halfWidth, -halfHeight),
            new Vector2(halfWidth, -halfHeight),
            new Vector2(halfWidth, halfHeight)
        };
        Vector3[] vertices = new Vector3[4];
        Vector2[] uv = new Vector2[4];
        for (int i = 0; i < corners.Length; i++)
        {
            vertices[i] = new Vector3(corners[i].x, corners[i].y, 0f);
            // UVs equal the local corner positions rather than a 0 to 1 range.
            uv[i] = new Vector3(corners[i].x, corners[i].y, 0f);
        }
        int[] triangles = new int[6] { 0, 1, 3, 3, 1, 2 };
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.name = "MyMesh";
        m_MeshFilter.mesh = mesh;
        meshRenderer.sortingOrder = m_SortingOrder;
    }
}
