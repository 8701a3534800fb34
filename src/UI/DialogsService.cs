using System.Collections.Generic;
using Notifications;
using SeltaRia.Core;
using UI.Dialogs;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Shows and closes the dialogs asked for by ShowDialog, ShowAlert and CloseDialog: each one is
    /// made from the view Resources/Views/&lt;ViewName&gt; under the dialogs root, with a shroud
    /// behind it unless NoShroud is given. Dialogs without DontRemoveOnSceneChange go with the scene.
    /// </summary>
    public class DialogsService : Service, IDialogsService
    {
        private const string VIEWS_PATH = "Views/";

        private class OpenDialog
        {
            public string Id;
            public ViewName ViewName;
            public BaseDialogController Controller;
            public Shroud Shroud;
            public bool RemoveOnSceneChange;
        }

        // In creation order, so the last one is on top.
        private readonly List<OpenDialog> _dialogs = new List<OpenDialog>();
        private int _lastDialogNumber;

        private Transform _dialogsRoot;
        private CanvasGroup _locker;
        private int _blockingOperations;

        // An object of the scene the open dialogs were made in: it goes when that scene does.
        private GameObject _sceneMarker;

        public Vector2 DialogsRootSize { get; set; }

        public override void initialize(INotificationDispatcher notificationDispatcher)
        {
            base.initialize(notificationDispatcher);
            notificationDispatcher.subscribe(NotificationType.ShowDialog, onShowDialog);
            notificationDispatcher.subscribe(NotificationType.CloseDialog, onCloseDialog);
            notificationDispatcher.subscribe(NotificationType.ShowAlert, onShowAlert);
            notificationDispatcher.subscribe(NotificationType.UIBlockingOperationStart, onBlockingOperationStart);
            notificationDispatcher.subscribe(NotificationType.UIBlockingOperationEnd, onBlockingOperationEnd);
        }

        private void Update()
        {
            removeDialogsOfLeftScene();
        }

        public IDialogsService setDialogsRootTransform(Transform rootTransform)
        {
            _dialogsRoot = rootTransform;
            var rectTransform = rootTransform as RectTransform;
            if (rectTransform != null)
                DialogsRootSize = rectTransform.sizeDelta;
            return this;
        }

        /// <summary>
        /// A blocking operation locks the UI under this root (which holds the dialogs root).
        /// </summary>
        public IDialogsService setLockerRootTransform(Transform lockerRootTransform)
        {
            _locker = lockerRootTransform.GetComponent<CanvasGroup>();
            if (_locker == null)
                _locker = lockerRootTransform.gameObject.AddComponent<CanvasGroup>();
            return this;
        }

        /// <summary>
        /// Null (with an error logged) when the view is missing or has no BaseDialogController.
        /// The views have no show animation, so DisplayWithoutAnimation changes nothing.
        /// </summary>
        public IDialogController createDialog(ViewName viewName, DialogCreationOptions options = DialogCreationOptions.None)
        {
            var prefab = Resources.Load<GameObject>(VIEWS_PATH + viewName);
            if (prefab == null)
            {
                Debug.LogError("No view for dialog " + viewName);
                return null;
            }

            // A new scene may already be making its dialogs before the next Update.
            removeDialogsOfLeftScene();
            if (_sceneMarker == null)
                _sceneMarker = new GameObject("DialogsSceneMarker");

            var dialog = new OpenDialog
            {
                Id = viewName + "#" + ++_lastDialogNumber,
                ViewName = viewName,
                RemoveOnSceneChange = (options & DialogCreationOptions.DontRemoveOnSceneChange) == 0
            };
            if ((options & DialogCreationOptions.NoShroud) == 0)
                dialog.Shroud = createShroud();

            var view = Instantiate(prefab, _dialogsRoot);
            view.name = viewName.ToString();
            dialog.Controller = view.GetComponent<BaseDialogController>();
            if (dialog.Controller == null)
            {
                Debug.LogError("View " + viewName + " has no BaseDialogController");
                removeDialog(dialog);
                Destroy(view);
                return null;
            }

            dialog.Controller.Id = dialog.Id;
            if (dialog.Shroud != null)
                dialog.Shroud.Closed += shroud => dialog.Controller.OnShroudClicked();
            _dialogs.Add(dialog);
            return dialog.Controller;
        }

        public void closeDialog(string id)
        {
            var dialog = _dialogs.Find(d => d.Id == id);
            if (dialog != null)
                removeDialog(dialog);
        }

        /// <summary>
        /// Closes every open dialog of the view; instant or not, it goes at once.
        /// </summary>
        public void closeDialogByName(ViewName viewName, bool instant = false)
        {
            foreach (var dialog in _dialogs.FindAll(d => d.ViewName == viewName))
                removeDialog(dialog);
        }

        public GameObject addViewFromPrefab(GameObject viewPrefab)
        {
            return Instantiate(viewPrefab, _dialogsRoot);
        }

        public IDialogController GetLastDialog()
        {
            return _dialogs.Count > 0 ? _dialogs[_dialogs.Count - 1].Controller : null;
        }

        private void onShowDialog(NotificationType notificationType, object notificationParams)
        {
            var showParams = (ShowDialogNotificationParams)notificationParams;
            var dialog = (BaseDialogController)createDialog(showParams.ViewName, showParams.Options);
            if (dialog != null)
                dialog.InitWithData(showParams.Data);
        }

        private void onCloseDialog(NotificationType notificationType, object notificationParams)
        {
            var closeParams = (CloseDialogNotificationParams)notificationParams;
            closeDialogByName(closeParams.ViewName, closeParams.Instant);
        }

        private void onShowAlert(NotificationType notificationType, object notificationParams)
        {
            var alertParams = (ShowAlertNotificationParams)notificationParams;
            var alert = createDialog(ViewName.Alert) as AlertDialog;
            if (alert == null)
                return;

            alert.SetTitle(alertParams.Title)
                .SetTitleAlignment(alertParams.TitleAlignment)
                .SetBody(alertParams.Body)
                .SetBodyAlignment(alertParams.BodyAlignment)
                .SetType(alertParams.AlertType)
                .SetButtonsText(alertParams.PositiveButtonText, alertParams.NegativeButtonText)
                .SetCloseDelegate(alertParams.CloseDelegate);
        }

        /// <summary>
        /// Operations may nest; the UI stays locked (no presses, buttons disabled) until the last
        /// one ends.
        /// </summary>
        private void onBlockingOperationStart(NotificationType notificationType, object notificationParams)
        {
            _blockingOperations++;
            setLocked(true);
        }

        private void onBlockingOperationEnd(NotificationType notificationType, object notificationParams)
        {
            if (_blockingOperations > 0)
                _blockingOperations--;
            setLocked(_blockingOperations > 0);
        }

        private void setLocked(bool locked)
        {
            if (_locker == null)
                return;
            _locker.interactable = !locked;
            _locker.blocksRaycasts = !locked;
        }

        private void removeDialogsOfLeftScene()
        {
            // A destroyed marker still exists as an object but compares equal to null.
            if ((object)_sceneMarker == null || _sceneMarker != null)
                return;

            _sceneMarker = null;
            foreach (var dialog in _dialogs.FindAll(d => d.RemoveOnSceneChange))
                removeDialog(dialog);
        }

        private Shroud createShroud()
        {
            var shroudObject = new GameObject("Shroud", typeof(RectTransform));
            var rectTransform = (RectTransform)shroudObject.transform;
            rectTransform.SetParent(_dialogsRoot, false);
            // Over the whole root, which sits at the screen origin as the views' positions are
            // screen positions.
            rectTransform.localPosition = DialogsRootSize / 2;
            rectTransform.sizeDelta = DialogsRootSize;
            shroudObject.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
            return shroudObject.AddComponent<Shroud>();
        }

        private void removeDialog(OpenDialog dialog)
        {
            _dialogs.Remove(dialog);
            if (dialog.Shroud != null)
                Destroy(dialog.Shroud.gameObject);
            if (dialog.Controller != null)
                Destroy(dialog.Controller.gameObject);
        }
    }
}
