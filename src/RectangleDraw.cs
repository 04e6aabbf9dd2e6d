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

    private void DrawObject()
    {
        m_Collider = GetComponent<BoxCollider2D>();
        MeshRenderer meshRenderer = base.gameObject.AddComponent<MeshRenderer>();
        meshRenderer.material = new Material(Shader.Find("Sprites/Default"));
        m_MeshFilter = base.gameObject.AddComponent<MeshFilter>();
        float num = m_Collider.size.x / 2f;
        float num2 = m_Collider.size.y / 2f;
        Mesh mesh = new Mesh();
        Vector2[] array = new Vector2[4]
        {
            new Vector2(0f - num, num2),
            new Vector2(0f - num, 0f - num2),
            new Vector2(num, 0f - num2),
            new Vector2(num, num2)
        };
        Vector3[] array2 = new Vector3[4];
        Vector2[] array3 = new Vector2[4];
        for (int i = 0; i < array.Length; i++)
        {
            array2[i] = new Vector3(array[i].x, array[i].y, 0f);
            array3[i] = new Vector3(array[i].x, array[i].y, 0f);
        }
        int[] triangles = new int[6] { 0, 1, 3, 3, 1, 2 };
        mesh.vertices = array2;
        mesh.uv = array3;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.name = "MyMesh";
        m_MeshFilter.mesh = mesh;
        meshRenderer.sortingOrder = m_SortingOrder;
    }
}
