/// <summary>
/// Delegate for callbacks that take an IDialogController and return nothing.
/// </summary>
public delegate void DialogEventHandler(IDialogController controller);
