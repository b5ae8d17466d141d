/// <summary>
/// Touch-hierarchy member that also receives integer action identifiers through onAction.
/// </summary>
public interface IActionsReceiver : ITouchHierarchi
{
    void onAction(int actionId);
}
