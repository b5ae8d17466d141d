/// <summary>
/// Drawable object that, beyond pre-drawing, can switch back to its default shader.
/// </summary>
public interface IDrawable : IObject3D, IPreDrawable
{
    // methods

    void useDefaultShader();
}
