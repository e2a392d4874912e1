/*
 * Holds the first wizard page's either-or choice between installation and the EA option, and
 * reports it through WizardEvent. The two nullable flags mirror each other: each setter writes the
 * inverse into the other backing field and raises a change notice for the other property only.
 * Continue sends the installation flag; Cancel sends null.
 */
using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel.Wizard
{
    class CUIWizard01_Select_ViewModel : CBaseViewModel,IWizard
    {
        #region PROPS
        private bool? _Choice_Installation = true;
        public bool? Choice_Installation
        {
            get => _Choice_Installation;
            set
            {
                _Choice_Installation = value;
                // Null stays null on both sides; otherwise true here becomes false for Choice_EA,
                // so the pair never both read true.
                _Choice_EA = _Choice_Installation == null ? null as bool? : !_Choice_Installation.Value;
                PropChanged(nameof(Choice_EA));
            }
        }

        private bool? _Choice_EA = false;
        public bool? Choice_EA
        {
            get => _Choice_EA;
            set
            {
                _Choice_EA = value;
                _Choice_Installation = _Choice_EA == null ? null as bool? : !_Choice_EA.Value;
                PropChanged(nameof(Choice_Installation));
            }
        }

        public CCommand Command_Continue { get; set; }
        public CCommand Command_Cancel { get; set; }

        public event WizardEventArgs WizardEvent;
        #endregion

        #region KONSTRUKTOR
        public CUIWizard01_Select_ViewModel()
        {
            Command_Continue = new CCommand(Continue);
            Command_Cancel = new CCommand(Cancel);
        }
        #endregion

        #region METHODEN
        public void Init(object Parameter)
        {
        }

        private void Cancel(object obj)
        {
            WizardEvent?.Invoke(this, WizardCommand.Cancel, null);
        }
        private void Continue(object obj)
        {
            // A null flag is passed as null, which the host's Wizard01_Select ignores, so the page
            // does not advance.
            WizardEvent?.Invoke(this, WizardCommand.Continue, _Choice_Installation);
        }
        #endregion
    }
}
