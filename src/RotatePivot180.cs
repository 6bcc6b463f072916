/*
 * At Awake, turns the mesh's vertices half a turn around the vertical axis and recalculates the
 * normals, which flips the model's facing without moving its transform.
 */
using UnityEngine;

//attach to mesh to fix pivot
public class RotatePivot180 : MonoBehaviour
{
    Quaternion Rotation;
    void Awake()
    {
        Rotation = Quaternion.AngleAxis(180, Vector3.up);

        Mesh mesh = GetComponent<MeshFilter>().mesh;
        Vector3[] vertices = mesh.vertices;

        for(int i = 0; i < vertices.Length; i ++)
        {
            vertices[i] = Rotation * vertices[i];
            mesh.vertices = vertices;
            mesh.RecalculateNormals();
        }
    }
}
