namespace TelecontrolCore.ViewModel.Wizard
{
    using System;
    using TelecontrolCore.Data;
    using TelecontrolCore.ViewModel.MVVM;

    /// <summary>
    /// ChangePassword View-Model
    /// </summary>
    /// <seealso cref="TelecontrolCore.ViewModel.MVVM.CBaseViewModel" />
    /// <seealso cref="TelecontrolCore.ViewModel.MVVM.IWizard" />
    internal class CUIWizard03_ChangePassword_ViewModel : CBaseViewModel, IWizard
    {
        #region Events

        /// <summary>
        /// Init Event. Wird beim init des UIWizards ausgelöst
        /// </summary>
        public event Action InitEvent;

        /// <summary>
        /// Wizard Event. Wird am Ende ausgelöst, um dem Wizard-View-Model mitteilen, dass dieser Wizard beendet ist
        /// </summary>
        public event WizardEventArgs WizardEvent;
        #endregion

        /// <summary>
        /// Account Password
        /// </summary>
        public string Password
        {
            get => _Password;
            set
            {
                _Password = value;
                // Either field change can flip the match result, so both setters re-query the
                // Continue command's CanExecute.
                Command_Continue.OnCanExecuteChanged();
            }
        }
        private string _Password;

        /// <summary>
        /// Account Password Wiederholung
        /// </summary>
        public string PasswordRepeat
        {
            get => _PasswordRepeat;
            set
            {
                _PasswordRepeat = value;
                Command_Continue.OnCanExecuteChanged();
            }
        }
        private string _PasswordRepeat;

        /// <summary>
        /// Username
        /// </summary>
        public string UserName { get; } = "root";

        /// <summary>
        /// Gets Continue-Command
        /// </summary>
        /// <value>
        /// Continue
        /// </value>
        public CCommand Command_Continue { get; set; }

        /// <summary>
        /// Gets Back-Command
        /// </summary>
        /// <value>
        /// Back
        /// </value>
        public CCommand Command_Back { get; set; }

        /// <summary>
        /// Gets Cancel-Command
        /// </summary>
        /// <value>
        /// Cancel
        /// </value>
        public CCommand Command_Cancel { get; set; }

        /// <summary>
        /// Gets Skip-Command
        /// </summary>
        /// <value>
        /// Skip
        /// </value>
        public CCommand Command_Skip { get; set; }

        private string _Error = string.Empty;

        public string IPAddess
        { get; private set; } = CDataManager.AppProperties.SelectedConnection;

        /// <summary>
        /// Initializes a new instance of the <see cref="CUIWizard03_ChangePassword_ViewModel"/> class.
        /// </summary>
        public CUIWizard03_ChangePassword_ViewModel() : base()
        {
            // Only Continue has an execute condition; Back, Cancel and Skip are always available.
            Command_Continue = new CCommand(Continue, CanContinue);
            Command_Back = new CCommand(Back);
            Command_Cancel = new CCommand(Cancel);
            Command_Skip = new CCommand(Skip);
        }

        /// <summary>
        /// Bedingungen, damit Continue-Command ausgeführt wird
        /// </summary>
        /// <returns>Ob Continue-Bedingung erfüllt wird</returns>
        private bool CanContinue(object obj)
        {
            // Null and empty both block Continue, so a freshly reset step cannot proceed until
            // something is typed.
            if (string.IsNullOrEmpty(Password)) return false;
            // Ordinal, case-sensitive comparison; a repeat that differs only in letter case still
            // blocks Continue.
            if (Password != PasswordRepeat) return false;
            return true;
        }



        /// <summary>
        /// Initialisierungsmethode des Wizards
        /// </summary>
        /// <param name="Parameter"></param>
        public void Init(object Parameter)
        {
            // Resetting clears any password left over from a previous pass through this step.
            Password = string.Empty;
            PasswordRepeat = string.Empty;

            // The selected connection can change between wizard runs, so the address is read again
            // on every Init rather than only in the initializer; the setter raises no notification
            // itself, hence PropChanged.
            IPAddess = CDataManager.AppProperties.SelectedConnection;
            PropChanged(nameof(IPAddess));

            // Raised again after all fields are set, so the Continue button reflects the reset
            // state before InitEvent fires.
            Command_Continue.OnCanExecuteChanged();

            InitEvent?.Invoke();
        }

        private void Back(object obj)
        {
            WizardEvent?.Invoke(this, WizardCommand.Back, null);
        }

        private void Continue(object obj)
        {
            // The password is passed as the event argument; CanContinue guarantees PasswordRepeat
            // equals Password and is non-empty here, so either value could be sent. Back, Skip and
            // Cancel pass null instead.
            WizardEvent?.Invoke(this, WizardCommand.Continue, PasswordRepeat);
        }

        private void Skip(object obj)
        {
            WizardEvent?.Invoke(this, WizardCommand.Skip, null);
        }

        private void Cancel(object obj)
        {
            WizardEvent?.Invoke(this, WizardCommand.Cancel, null);
        }
    }
}
