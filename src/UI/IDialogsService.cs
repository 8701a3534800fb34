/*
 * Dialog service contract: set root transforms through chained setters, create dialogs by ViewName
 * with optional flags, close them by id or by name, add views from prefabs, and get the last
 * dialog.
 */
using UnityEngine;
using SeltaRia.Core;

namespace UI
{
    public interface IDialogsService : IService
    {
        /// <summary>
        /// Returns the service itself so that setup calls can be chained.
        /// </summary>
        IDialogsService setDialogsRootTransform(Transform rootTransform);

        IDialogsService setLockerRootTransform(Transform lockerRootTransform);

        Vector2 DialogsRootSize { get; set; }

        IDialogController createDialog(ViewName viewName, DialogCreationOptions options = DialogCreationOptions.None);

        void closeDialog(string id);

        /// <summary>
        /// Закрывает диалог указанного типа
        /// </summary>
        /// <param name="viewName">Тип закрываемого диалога</param>
        /// <param name="instant">Убирать ли диалог моментально</param>
        void closeDialogByName(ViewName viewName, bool instant = false);

        GameObject addViewFromPrefab(GameObject viewPrefab);

        IDialogController GetLastDialog();
    }
}
