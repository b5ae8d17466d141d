/// <summary>
/// Request contract taking an app id and secret key, with release and an E_RESULT.
/// </summary>
public interface ITapjoy
{
    #region IRelease

    void release();

    #endregion

    #region ITapJoy

    void request(string appId, string secretKey);

    #endregion

    #region attributes

    E_RESULT getResult();

    #endregion
}
