/// <summary>
/// Device service contract: language, bundle version and identifier, MAC address, heap size, device
/// identifier, an isGameCenterSupport flag, dimming toggles and a URL check.
/// </summary>
public interface IService
{
    // IRelease interface

    void release();

    // methods

    string getLanguage();
    string getBundleVersion();
    string getBundleIdentifier();
    string getMacAddress();
    long getHeapSize();
    string getDeviceIdentifier();
    bool isGameCenterSupport();
    void disableDimming();
    void enableDimming();
    bool isDimmingEnabled();
    bool isCanOpenUrl(string url);
}
