/// <summary>
/// Contract with a single member, a lowercase destroy method that takes no arguments.
/// </summary>
public interface IUILocker
{
    void destroy();
}
