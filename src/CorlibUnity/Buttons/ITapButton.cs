/// <summary>
/// Tap button contract: a pre-drawable touched object with up and unactive frames, touch and active
/// toggles, and a process step.
/// </summary>
public interface ITapButton : IObject3D, IPreDrawable, ITouched
{
    void enableTouch();
    void disableTouch();

    // methods

    void setUpFrame(int frame);
    void setUnactiveFrame(int frame);

    // IActive

    void enableActive();
    void disableActive();
    bool isActiveEnabled();

    void process();
}
