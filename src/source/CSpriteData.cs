/// <summary>
/// Holds a sprite's frames, animations and times. Since Equals isn't overridden, caches key on the
/// instance itself.
/// </summary>
public class CSpriteData
{
  public CFrame[] frames;
  public int[][] animates;
  public float[] times;
}
