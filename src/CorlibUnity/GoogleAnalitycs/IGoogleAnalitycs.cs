/// <summary>
/// Analytics contract that tracks category, action, label and value events and dispatches them;
/// both calls return bool.
/// </summary>
public interface IGoogleAnalitycs
{
    void release();

    bool trackEvent(string category, string action, string label, int value);
    bool dispatch();
}
