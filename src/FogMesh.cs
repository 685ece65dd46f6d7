/*
 * Builds a flat grid mesh once at start. The grid covers dScreen.needW by dScreen.needH in the xy
 * plane and is split into densityX by densityY cells. Each cell is a fan of four triangles around
 * an extra centre vertex. Vertex positions, UVs scaled to those same extents, and triangle indices
 * are written into the MeshFilter's mesh in that order.
 */
using UnityEngine;

public class FogMesh : MonoBehaviour
{
    public int densityX;
    public int densityY;

    float szX;
    float szY;

    MeshFilter meshFilter;
    Mesh mesh;

    void Start()
    {
        meshFilter = GetComponent<MeshFilter>();
        mesh = meshFilter.mesh;

        szX = dScreen.needW / (float)densityX;
        szY = dScreen.needH / (float)densityY;

        float offSetX = szX / 2.0f;
        float offSetY = szY / 2.0f;

        int nVertX = densityX + 1;
        int nVertY = densityY + 1;

        // Centre vertices are stored after all corner vertices, starting at this index. For
        // example, densityX=2 and densityY=1 give 3×2=6 corners at 0..5 and centres at 6 and 7.
        int offSetVert1 = nVertX * nVertY;

        int nTriang = densityX * densityY;
        
        ///
        /// Vertex
        /// 
        int nVertices = offSetVert1 + densityX * densityY;
        Vector3[] vertices = new Vector3[nVertices];

        for (int iY = 0; iY < nVertY; iY++)
        {
            for (int iX = 0; iX < nVertX; iX++)
            {
                vertices[iY * nVertX + iX] = new Vector3(iX * szX, iY * szY, 0);
            }
        }
        for (int iY = 0; iY < densityY; iY++)
        {
            for (int iX = 0; iX < densityX; iX++)
            {
                vertices[offSetVert1 + iY * densityX + iX] = new Vector3(offSetX + iX * szX, offSetY + iY * szY, 0);
            }
        }
        mesh.vertices = vertices;
        ///
        /// Uv
        /// 
        Vector2[] uv = new Vector2[nVertices];
        for (int i = 0; i < nVertices; i++)
        {
            // Dividing by the same extents the grid spans maps every UV into the 0..1 range.
            uv[i] = new Vector2(vertices[i].x / dScreen.needW, vertices[i].y / dScreen.needH);
        }

        mesh.uv = uv;
        ///
        /// Triangle
        /// 
        int nTriangles = densityX * densityY * 4 * 3;
        int[] tri = new int[nTriangles];

        int iTri = 0;
        for (int iY = 0; iY < nVertY - 1; iY++)
        {
            for (int iX = 0; iX < nVertX - 1; iX++)
            {
                int idx = iY * nVertX + iX;
                // Subtracting iY turns the corner index into the cell index. For example, with
                // densityX=2, iY=1 and iX=0, idx is 3, and 3+6-1=8 equals centre slot 6+1*2+0.
                int inextVert = idx + offSetVert1 - iY;
                // The cell's four triangles cover the bottom, right, top and left edges in turn.
                // All four are wound clockwise when viewed with x to the right and y up.
                tri[iTri] = inextVert; iTri++;
                tri[iTri] = idx + 1; iTri++;
                tri[iTri] = idx; iTri++;

                tri[iTri] = inextVert; iTri++;
                tri[iTri] = idx + 1 + nVertX; iTri++;
                tri[iTri] = idx + 1; iTri++;

                tri[iTri] = inextVert; iTri++;
                tri[iTri] = idx + nVertX; iTri++;
                tri[iTri] = idx + nVertX + 1; iTri++;

                tri[iTri] = inextVert; iTri++;
                tri[iTri] = idx; iTri++;
                tri[iTri] = idx + nVertX; iTri++;
            }

        }
        mesh.triangles = tri;
    }

}
