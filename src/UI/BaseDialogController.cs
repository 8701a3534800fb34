using System.Collections;
using SeltaRia.Attributes;
using SeltaRia.Core;
using UI;

/// <summary>
/// Base of the dialogs and screens that DialogsService creates from a view: it gets the show
/// data in InitWithData and removes itself with close.
/// </summary>
public class BaseDialogController : DIBehaviour, IDialogController
{
    [Inject] private IDialogsService _dialogsService;

    /// <summary>
    /// Given by DialogsService when it creates the dialog; null for a dialog placed otherwise.
    /// </summary>
    public string Id { get; internal set; }

    /// <summary>
    /// Gets ShowDialogNotificationParams.Data, right after the dialog is created.
    /// </summary>
    public virtual void InitWithData(object data)
    {
    }

    /// <summary>
    /// Called when the shroud behind the dialog is pressed; dialogs stay open unless they override it.
    /// </summary>
    public virtual void OnShroudClicked()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// Run as a coroutine. The views have no close animation, so both forms remove the dialog
    /// (and its shroud) at once; instant is kept for the callers.
    /// </summary>
    public IEnumerator close(bool instant = false)
    {
        if (Id != null)
            _dialogsService.closeDialog(Id);
        else
            Destroy(gameObject);
        yield break;
    }

    /// <summary>
    /// close for a view's button (LevelUpScreen has no controller of its own).
    /// </summary>
    public void Close()
    {
        StartCoroutine(close());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Destroyed some other way than close: the service forgets it and drops its shroud.
        if (Id != null && _dialogsService != null)
            _dialogsService.closeDialog(Id);
    }
}
