/// <summary>
/// Contract for a touchable, drawable sprite button with separate up, down and unactive frames,
/// plus switchable touch and active states.
/// </summary>
public interface IButton : IObject3D, IDrawable, IPreDrawable, ISprite, ITouched
{
    void enableTouch();
    void disableTouch();

    // methods

    void setUpFrame(int frame);
    void setDownFrame(int frame);
    void setUnactiveFrame(int frame);

    // IActive
    void enableActive();
    void disableActive();
    bool isActiveEnabled();
}
