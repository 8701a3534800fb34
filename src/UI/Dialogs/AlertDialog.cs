/*
 * Alert dialog built through chained setters. Each setter stores a value, pushes it into its bound
 * UI element when that reference is assigned, and returns the same instance. SetType picks one of
 * three layouts: a single OK button, a positive/negative pair, or a button-less wheel. Awake wires
 * each assigned button to the positive or negative handler. Each handler invokes the close
 * delegate with the stored payload, then starts the base close coroutine. A shroud click counts as
 * a negative answer, except in the None layout, where it is ignored.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace UI.Dialogs {
    public class AlertDialog : BaseDialogController {

        //--------------------------------------
        // FIELDS
        //--------------------------------------

        [Header("Dialog Specific Values")]
        [SerializeField]
        private Text _titleTextField;
        [SerializeField]
        private TextAnchor _titleAlignmentOptions;

        [SerializeField]
        private Text _bodyTextField;
        [SerializeField]
        private TextAnchor _bodyAlignmentOptions;

        private string _title;
        private string _body;

        /// <summary>
        /// Read by OnShroudClicked; until SetType runs it holds the enum's default value.
        /// </summary>
        private AlertDialogType _type;

        [SerializeField]
        private GameObject _positiveButtonContainer;
        [SerializeField]
        private Button _positiveButton;
        [SerializeField]
        private Text _positiveButtonText;

        [SerializeField]
        private GameObject _negativeButtonContainer;
        [SerializeField]
        private Button _negativeButton;
        [SerializeField]
        private Text _negativeButtonText;

        /// <summary>
        /// Shown only in the Ok layout; its label receives the same text as the positive button.
        /// </summary>
        [SerializeField]
        private GameObject _singleOkButtonContainer;
        [SerializeField]
        private Button _singleOkButton;
        [SerializeField]
        private Text _singleOkButtonText;

        /// <summary>
        /// Visible only in the None layout, where no button is shown and shroud clicks do nothing.
        /// </summary>
        [SerializeField]
        private GameObject _wheel;

        /// <summary>
        /// Optional; when null, a button click still closes the dialog but reports no result.
        /// </summary>
        private AlertCloseHandler _closeDelegate;

        /// <summary>
        /// Handed back unchanged to the close delegate on either button or a shroud click.
        /// </summary>
        private object _payload;


        //--------------------------------------
        // PUBLIC METHODS
        //--------------------------------------

        public AlertDialog SetTitle(string title) {
            _title = title;
            if (_titleTextField != null) {
                _titleTextField.text = _title;
            }
            return this;
        }

        public AlertDialog SetTitleAlignment(TextAnchor option) {
            _titleAlignmentOptions = option;
            if (_titleTextField != null) {
                _titleTextField.alignment = _titleAlignmentOptions;
            }
            return this;
        }

        public AlertDialog SetBody(string body) {
            _body = body;
            if (_bodyTextField != null) {
                _bodyTextField.text = _body;
            }
            return this;
        }


        public AlertDialog SetBodyAlignment(TextAnchor option) {
            _bodyAlignmentOptions = option;
            if (_bodyTextField != null) {
                _bodyTextField.alignment = _bodyAlignmentOptions;
            }
            return this;
        }

        public AlertDialog SetPayload(object payload) {
            _payload = payload;
            return this;
        }

        public AlertDialog SetType(AlertDialogType type) {

            _type = type;
            // Every known case sets all four elements, so calling SetType again fully switches
            // layouts; a null reference just leaves that element untouched.
            switch (_type) {
                case AlertDialogType.Ok:
                    if (_positiveButtonContainer != null) {
                        _positiveButtonContainer.SetActive(false);
                    }
                    if (_negativeButtonContainer != null) {
                        _negativeButtonContainer.SetActive(false);
                    }
                    if (_singleOkButtonContainer != null) {
                        _singleOkButtonContainer.SetActive(true);
                    }
                    if (_wheel != null) {
                        _wheel.SetActive(false);
                    }
                    break;
                case AlertDialogType.YesNo:
                    if (_positiveButtonContainer != null) {
                        _positiveButtonContainer.SetActive(true);
                    }
                    if (_negativeButtonContainer != null) {
                        _negativeButtonContainer.SetActive(true);
                    }
                    if (_singleOkButtonContainer != null) {
                        _singleOkButtonContainer.SetActive(false);
                    }
                    if (_wheel != null) {
                        _wheel.SetActive(false);
                    }
                    break;
                case AlertDialogType.None:
                    if (_positiveButtonContainer != null) {
                        _positiveButtonContainer.SetActive(false);
                    }
                    if (_negativeButtonContainer != null) {
                        _negativeButtonContainer.SetActive(false);
                    }
                    if (_singleOkButtonContainer != null) {
                        _singleOkButtonContainer.SetActive(false);
                    }
                    if (_wheel != null) {
                        _wheel.SetActive(true);
                    }
                    break;
                // An unknown value only logs an error; the elements keep the previous layout's
                // state while _type records the new value.
                default:
                    Debug.LogErrorFormat("Not implemented alert dialog type: {0}", type);
                    break;
            }
            return this;
        }

        /// <summary>
        /// One positive text is written to both the single OK label and the positive label, so a
        /// single call covers either layout; omitting the second argument passes null to the
        /// negative label.
        /// </summary>
        public AlertDialog SetButtonsText(string positiveButtonText, string negativeButtonText = null) {
            if (_singleOkButtonText != null) {
                _singleOkButtonText.text = positiveButtonText;
            }
            if (_positiveButtonText != null) {
                _positiveButtonText.text = positiveButtonText;
            }
            if (_negativeButtonText != null) {
                _negativeButtonText.text = negativeButtonText;
            }
            return this;
        }

        public AlertDialog SetCloseDelegate(AlertCloseHandler closeDelegate) {
            _closeDelegate = closeDelegate;
            return this;
        }

        /// <summary>
        /// Listeners are attached once, but the handlers read _closeDelegate and _payload at click
        /// time, so setters called after Awake still take effect.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            if (_singleOkButton != null) {
                _singleOkButton.onClick.AddListener(OnPositiveClick);
            }
            if (_positiveButton != null) {
                _positiveButton.onClick.AddListener(OnPositiveClick);
            }
            if (_negativeButton != null) {
                _negativeButton.onClick.AddListener(OnNegativeClick);
            }
        }


        /// <summary>
        /// The delegate runs before the close coroutine starts, so it is notified while the dialog
        /// is still open.
        /// </summary>
        private void OnPositiveClick() {
            if (_closeDelegate != null) {
                _closeDelegate(AlertCloseResult.Positive, _payload);
            }
            StartCoroutine(close(false));
        }

        private void OnNegativeClick() {
            if (_closeDelegate != null) {
                _closeDelegate(AlertCloseResult.Negative, _payload);
            }
            StartCoroutine(close(false));
        }


        /// <summary>
        /// In the Ok layout this also reports Negative, even though no negative button is visible
        /// there.
        /// </summary>
        public override void OnShroudClicked() {
            if (_type == AlertDialogType.None) {
                return;
            }
            OnNegativeClick();
        }
    }
}
