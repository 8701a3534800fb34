namespace SeltaRia.Core
{
    /// <summary>
    /// Values rise through the lifecycle from Offline at 0 to Controlling at 5. Add new states at
    /// the end to keep these numbers.
    /// </summary>
    public enum SubsystemStatus
    {
        // Подсистема еще не была проинициализирована.
        Offline, 
        // Подсистема еще не готова, но производит первичную инициализацию ее сервисов.
        NotReady, 
        // Подсистема проинициализирована и готова к запуску.
        Ready,
        // Подсистема запущена, но ее сервисы еще не выполнили свою работу.
        Started, 
        // Подсистема работает: все ее сервисы выполняют свою роль.
        Running, 
        // Подсистема в минимально рабочем состоянии: только необходимые для продолжения работы
        // подсистемы сервисы работают, остальные - выключены.
        Controlling,
    }
}
