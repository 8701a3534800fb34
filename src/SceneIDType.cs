using UnityEngine;

/*! \enum SceneIDType
 * Номера сцен в игре.
 * Список сцен, которые должна загружать игра по запросу
 */
public enum SceneIDType
{
    /// <summary>
    /// Each value is its position, starting with PRELOADER at 0. Inserting a scene shifts every
    /// later number.
    /// </summary>
    PRELOADER,           //!< Сцена предзагрузки игры
    MAIN_MENU,           //!< Главное меню
    LEVEL_LOADER,          //!< Сцена загрузки игровой сцены
    GAME_LEVEL,          //!< Игровая сцена
    GAME_LEVEL2,         //!< Игровая сцена
    GAME_LEVEL3,         //!< Игровая сцена
    GAME_LEVEL4,
}
