/// <summary>
/// Social upload contract: authorize with an access token and time interval, upload an image link
/// with message, link name and link, and read back token, interval and E_RESULT.
/// </summary>
public interface IFacebook
{
    #region IRelease

    void release();

    #endregion

    #region IFacebook

    void authorize(string accessToken, string timInterval);
    void upload(string imageLink, string message, string linkName, string link);

    #endregion

    #region attributes

    string getTimeInterval();
    string getAccessToken();
    E_RESULT getResult();

    #endregion
}
