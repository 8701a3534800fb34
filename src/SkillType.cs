/// <summary>
/// Values start at 0, so each member is one less than the number in its comment: IncHitPoints is 0
/// and DecDelayBeforeFire is 12. Add new skills only at the end.
/// </summary>
public enum SkillType : int {

    /*1
     + Здоровье
     */
    IncHitPoints,
    /*2
     * Броня
     */
    IncArmor,
    /*3
     - Скорость перемещения (Неожиданная или ожидаемая) 
     */
    IncMovingSpeed,
    /*4
     + Урон
    */
    IncDamage, 
    /*5
     - Скорость стрельбы
    */
    DecDelayBetweenShots,
    /*6
     - Скорость перезарядки
     */
    DecReloadTime,
    /*7
     + Урон от выстрела в голову
     */
    IncHeadShotDamage,
    /*8
     + Дальность прицельного огня
     */
    IncShotRange,
    /*9
      - Разброс выстрела
      */
    DecSpread,
    /*10
     - Изменение угла обзора
    */
    DecAngleShootFactor, 
    /*11
     - Скорость смены оружия
     */
    IncWeaponChangeSpeed,
    /*12
     + Длина рожка
     */
    IncMaxClipCount,
    /*13
     - Задержка после нажатия клавиши выстрела
     */
    DecDelayBeforeFire
}
