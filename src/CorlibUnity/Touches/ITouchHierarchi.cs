/// <summary>
/// Touch hierarchy contract with one member, isTouchEnabled.
/// </summary>
public interface ITouchHierarchi
{
    bool isTouchEnabled();
}
