/*
 * Wraps a single 1x1 texture of one colour, built on construction, handed out through getTexture,
 * and destroyed by release.
 */
using UnityEngine;

public class CPixel : CObject
{
  private CTexture pixelTex;

  public CPixel(Color color)
  {
    pixelTex = new CTexture();
    pixelTex.width = 1;
    pixelTex.height = 1;

    // Apply(false, true) uploads the pixel and makes the texture no longer readable from script.
    pixelTex.orignTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
    ((Texture2D)pixelTex.orignTex).SetPixel(0, 0, color);
    ((Texture2D)pixelTex.orignTex).Apply(false, true);
  }

  public override void release()
  {
    base.release();

    Object.DestroyImmediate(pixelTex.orignTex);
  }

  public CTexture getTexture()
  {
    return pixelTex;
  }
}
