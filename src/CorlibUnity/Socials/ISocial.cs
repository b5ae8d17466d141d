/// <summary>
/// Social contract: authenticate and query that state, send reportAchiv percent values and long
/// scores by id, present both lists, reset via resetAllAchivs, and expose an E_RESULT.
/// </summary>
public interface ISocial
{
    #region IRelease

    void release();

    #endregion

    #region ISocial

    void authenticate();
    bool isAuthenticated();

    void reportAchiv(string id, double percent);
    void reportScore(string id, long score);
    void presentAllAchivs();
    void presentAllScores();

    void resetAllAchivs();

    #endregion

    #region attributes

    E_RESULT getResult();

    #endregion
}
