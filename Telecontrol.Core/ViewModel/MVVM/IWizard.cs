/*
 * Wizard step contract: Init receives a start parameter, and WizardEvent reports a WizardCommand
 * together with its sender and a parameter.
 */
namespace TelecontrolCore.ViewModel.MVVM
{
    public delegate void WizardEventArgs(object sender, WizardCommand eCommand, object Parameter);
    public interface IWizard
    {
        event WizardEventArgs WizardEvent;

        void Init(object Parameter);
    }


    public enum WizardCommand
    {
        Cancel = 0,
        Continue = 1,
        Back = 2,
        Skip = 3
    }
}
