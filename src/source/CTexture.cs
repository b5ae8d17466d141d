/*
 * Wraps a Unity texture and copies its size at construction; filtering counts as on for any filter
 * mode except Point.
 */
using UnityEngine;

public class CTexture
{
  public int width;
  public int height;
  public Texture orignTex;

  public CTexture()
  {
  }

  public CTexture(Texture2D tex)
  {
    orignTex = tex;
    width = tex.width;
    height = tex.height;
  }

  public Texture2D getOrign2D()
  {
    return orignTex as Texture2D;
  }

  public bool isFiltering()
  {
    return orignTex.filterMode != FilterMode.Point;
  }
}
