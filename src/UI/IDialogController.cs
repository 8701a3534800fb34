/// <summary>
/// A dialog as IDialogsService hands it out; BaseDialogController is the implementation.
/// </summary>
public interface IDialogController
{
}
