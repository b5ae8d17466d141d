/*
 * Shows an image whose visible part can be cut by a progress value. baseMesh keeps the full mesh
 * from CImage. With the TO_UP type, setProgress copies its vertices and UVs, shortens their height
 * by the progress fraction and stores the result in specialMesh. getMesh returns that mesh while
 * progress is not 1. setType resets progress to 1, so the full image shows until a different
 * progress is set.
 */
using UnityEngine;

public class CDynamicImage : CImage
{
  private float progress;
  private E_DYNAMIC_IMAGE type;
  private Mesh baseMesh = null;
  private Mesh specialMesh = null;
  
  public CDynamicImage(CTexture tex, CFrame frame) : base(tex, frame)
  {
    // base.getMesh calls CImage's version, so this is the full mesh, not the override below.
    baseMesh = base.getMesh();
  }

  public CDynamicImage(string texName, CFrame frame) : base(texName, frame)
  {
    baseMesh = base.getMesh();
  }

  public CDynamicImage(CTexture tex, CRect source) : base(tex, source)
  {
    baseMesh = base.getMesh();
  }

  public CDynamicImage(string texName, CRect source) : base(texName, source)
  {
    baseMesh = base.getMesh();
  }

  public CDynamicImage(CTexture tex) : base(tex)
  {
    baseMesh = base.getMesh();
  }

  public CDynamicImage(string texName) : base(texName)
  {
    baseMesh = base.getMesh();
  }

  public CDynamicImage(CTexture tex, Vector2 centerPosite) : base(tex, centerPosite)
  {
    baseMesh = base.getMesh();
  }

  public CDynamicImage(string texName, Vector2 centerPosite) : base(texName, centerPosite)
  {
    baseMesh = base.getMesh();
  }

  public override void release()
  {
    base.release();

    if (specialMesh != null) {
      Object.DestroyImmediate(specialMesh);
    }
  }

  public void setType(E_DYNAMIC_IMAGE _type)
  {
    type = _type;
    progress = 1;
  }

  public void setProgress(float _progress)
  {
    // A NORMAL type, or the same progress again, leaves both meshes unchanged.
    if (type != E_DYNAMIC_IMAGE.NORMAL && progress != _progress) {
      progress  = _progress;
      Vector3[] vertices = baseMesh.vertices;
      Vector2[] uv = baseMesh.uv;
      if (type == E_DYNAMIC_IMAGE.TO_UP) {
        // Vertices 0 and 2 keep their y while 1 and 3 move. For example, with y running from 0 to
        // 10 and progress 0.5, vertices 1 and 3 end at 5.
        float y = (vertices[1].y - vertices[0].y) * progress;
        vertices[1].y = vertices[0].y + y;
        vertices[3].y = vertices[2].y + y;

        // UVs are cut by the same fraction, so the texture is cropped rather than squeezed.
        y = (uv[1].y - uv[0].y) * progress;
        uv[1].y = uv[0].y + y;
        uv[3].y = uv[2].y + y;
      }
      else {
        error("So sorry, show it to Jan Novak");
      }

      // The previous cut mesh is destroyed before a new one takes its place.
      if (specialMesh != null) {
        Object.DestroyImmediate(specialMesh);
      }
      specialMesh = new Mesh();
      specialMesh.vertices = vertices;
      specialMesh.uv = uv;
      specialMesh.triangles = baseMesh.triangles;

      specialMesh.RecalculateNormals();
    }
  }

  public float getProgress()
  {
    return progress;
  }

  protected override Mesh getMesh()
  {
    if (type == E_DYNAMIC_IMAGE.NORMAL || progress == 1) {
      return baseMesh;
    }
    else {
      return specialMesh;
    }
  }
}
