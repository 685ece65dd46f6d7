/*
 * Builds one camera and one Gnome3D per render texture, each pair shifted by step from startPoint,
 * so each texture shows its own gnome. Init has to run after LevelInfo.Instance.season is
 * available, since both Gnome3D.Init and the material choice read it.
 */
using UnityEngine;

public class Manager3D : MonoBehaviour
{
    public RenderTexture[] rendTex;
    public Material[] mat;
    public Material[] gnomeMat;
    public Material[] minerMat;
    public Material[] winterMat;
    public Camera cameraPrefab;
    public Gnome3D gnomPrefab;
    public Gnome3D[] gnome3d;
    public Vector3 startPoint;
    public Vector3 step;

    public void Init()
    {
        int size = rendTex.Length;
        gnome3d = new Gnome3D[size];
        for (int i = 0; i < size; i++)
        {
            // For example, with startPoint (0,0,0) and step (10,0,0), index 2 puts the gnome at
            // (20,0,0). Its camera sits at the prefab camera's position plus that offset.
            Vector3 pos = startPoint + step * i;
            //создание камер-----------------------------
            Camera c = Instantiate(cameraPrefab, cameraPrefab.transform.position + pos, cameraPrefab.transform.rotation) as Camera;
            c.targetTexture = rendTex[i];
            // Recomputes the aspect ratio from the newly assigned target texture.
            c.ResetAspect();
            c.transform.parent = this.transform;
            gnome3d[i]= Instantiate(gnomPrefab,pos,gnomPrefab.transform.rotation) as Gnome3D;
            // Init creates the model and sets rend, so the material below can only be assigned
            // after it.
            gnome3d[i].Init(pos);
            // All three arrays are indexed modulo gnomeMat.Length, so minerMat and winterMat need
            // at least as many entries as gnomeMat. With 3 gnome materials, index 4 uses entry 1.
            if (LevelInfo.Instance.season == LevelInfo.seasonType.underGround)
                gnome3d[i].rend.material = minerMat[i % gnomeMat.Length];
            else
                if (LevelInfo.Instance.season == LevelInfo.seasonType.winter)
                    gnome3d[i].rend.material = winterMat[i % gnomeMat.Length];
                else
                    gnome3d[i].rend.material = gnomeMat[i % gnomeMat.Length];
            gnome3d[i].transform.parent = this.transform;
        }
    }
}
