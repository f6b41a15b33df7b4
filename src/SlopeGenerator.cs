/*
 * Tilts a mesh to follow a terrain slope by raising each vertex in proportion to its position
 * across the tile, measured in the parent's space.
 */
#region Using Directives

using UnityEngine;

#endregion

internal static class SlopeGenerator
{
    #region Public Methods and Operators

    public static void Apply(MeshFilter meshFilter, float slopeX, float slopeY)
    {
        // Unity's mesh property gives this filter its own copy, so other objects sharing the mesh
        // are not bent.
        var mesh = meshFilter.mesh;
        var from = meshFilter.transform;
        // A parent is required, because offsets are measured in the parent's local space; the
        // mirroring below treats 0 to 1 as the tile span.
        var to = from.parent.transform;
        var vertices = mesh.vertices;
        for (var i = 0; i < mesh.vertexCount; i++)
        {
            // Short-hand for going from first's mesh local position to world and then to second's mesh local position:
            var finalVertex = to.InverseTransformPoint(from.TransformPoint(vertices[i]));
            var vertexX = finalVertex.x;
            var vertexY = finalVertex.z;
            if (slopeX < 0)
            {
                // For a negative slope the rise runs the other way: with slopeX −0.5, a vertex at
                // x 0.8 rises 0.1 instead of 0.4.
                vertexX = 1 - vertexX;
            }

            if (slopeY < 0)
            {
                vertexY = 1 - vertexY;
            }

            finalVertex.y += vertexX * Mathf.Abs(slopeX);
            finalVertex.y += vertexY * Mathf.Abs(slopeY);

            // Unapply (step 2)
            finalVertex = from.InverseTransformPoint(to.TransformPoint(finalVertex));

            // Assign back to meshes vertices
            vertices[i] = finalVertex;
        }

        // Assigning the array back is required, because editing the copy returned by mesh.vertices
        // alone changes nothing.
        mesh.vertices = vertices;
        meshFilter.sharedMesh = mesh;
    }

    #endregion
}
