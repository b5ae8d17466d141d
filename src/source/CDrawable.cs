/*
 * Keeps the texture and the material a drawable renders with. It starts on a shared material that
 * the material manager provides for the texture. Setting alpha or color replaces it with a
 * material built here from the alpha or color shader, and useDefaultShader returns to the shared
 * one. matType records which case holds, so release and each switch either give the shared
 * material back to the manager or destroy the owned one.
 */
using UnityEngine;

public abstract class CDrawable : CPreDrawable, IObject3D, IDrawable, IPreDrawable
{
  private enum E_MATERIAL { DEFAULT, ALPHA, COLOR }

  private Material material;
  private CTexture texture;
  /// <summary>
  /// DEFAULT means the material is shared and handed back with unuseMaterial. ALPHA and COLOR mean
  /// it was created here and must be destroyed.
  /// </summary>
  private E_MATERIAL matType;

  public CDrawable(CTexture tex)
  {
    create(tex);
  }

  public CDrawable(string texName)
  {
    create(Fwk.getResMgr().getResource(texName).getTexture());
  }

  public override void release()
  {
    base.release();

    if (matType != E_MATERIAL.DEFAULT) {
      Object.DestroyImmediate(material);
    }
    else {
      Fwk.getMatMgr().unuseMaterial(material);
    }
  }

  public override void setAlpha(float _alpha)
  {
    base.setAlpha(_alpha);
    // Once an owned material exists, alpha only updates its color, so a COLOR material keeps the
    // color shader.
    if (matType != E_MATERIAL.DEFAULT) {
      material.color = new Color(this.getColor().r, this.getColor().g, getColor().b, _alpha);
    }
    else {
      Fwk.getMatMgr().unuseMaterial(material);
      matType = E_MATERIAL.ALPHA;
      material = new Material(Fwk.getMatMgr().getAlphaShader());
      material.color = new Color(this.getColor().r, this.getColor().g, getColor().b, _alpha);
      material.mainTexture = texture.orignTex;
    }
  }

  public override void setColor(Color col)
  {
    base.setColor(col);
    if (matType == E_MATERIAL.COLOR) {
      material.color = col;
    }
    else {
      // Leaving DEFAULT hands the shared material back, while leaving ALPHA destroys the owned one
      // before the color material replaces it.
      if (matType == E_MATERIAL.DEFAULT) {
        Fwk.getMatMgr().unuseMaterial(material);
      }
      else {
        Object.DestroyImmediate(material);
      }
      matType = E_MATERIAL.COLOR;
      material = new Material(Fwk.getMatMgr().getColorShader());
      material.color = col;
      material.mainTexture = texture.orignTex;
    }
  }

  public void useDefaultShader()
  {
    if (matType != E_MATERIAL.DEFAULT) {
      if (matType == E_MATERIAL.ALPHA) {
        setAlpha(1);
      }
      else {
        setColor(new Color(1, 1, 1, 1));
      }
      // The owned material changed by the calls above is destroyed here, and the shared material
      // for the texture is taken again.
      Object.DestroyImmediate(material);
      matType = E_MATERIAL.DEFAULT;
      material = Fwk.getMatMgr().useMaterial(texture);

    }
  }

  protected Material getMaterial()
  {
    return material;
  }

  protected CTexture getTexture()
  {
    return texture;
  }
  
  private void create(CTexture tex)
  {
    matType = E_MATERIAL.DEFAULT;
    texture = tex;
    material = Fwk.getMatMgr().useMaterial(tex);
  }
}
