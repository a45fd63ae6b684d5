/// <summary>
/// A pop-up that only shows a localized message and has no close handler.
/// </summary>
public class ProcessingPanelController : PopUpPanel
{
    #region Public Methods
    public override void Init(string messageKey)
    {
        base.Init(messageKey);
    }

    #endregion

}
