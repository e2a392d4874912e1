/*
 * Edits a signal's preprocessing in a dialog by working on a copy. Assigning Signal copies the
 * type and every saved property value into a private CSignal, and all edits go to that copy. OK
 * writes the saved values back to the original, while Cancel leaves the original untouched. OK
 * stays disabled while the copy reports an error.
 */
using TelecontrolCore.Data.Mapping.Objects;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel
{
    class CWindowPreProcess_ViewModel
    {
        public CPreProcessProperties Signal { get; set; }

        public CCommand Command_Ok { get; set; }
        public CCommand Command_Cancel { get; set; }

        public CWindowPreProcess_ViewModel()
        {
            Command_Ok = new CCommand(Ok, CanOK);
            Command_Cancel = new CCommand(Cancel);
        }

        private bool CanOK(object obj)
        {
            return Signal == null || !Signal.Signal.HaveError;
        }

        private void Ok(object obj)
        {
            Signal.AssumeChanges();
            ((System.Windows.Window)obj).DialogResult = true;
            ((System.Windows.Window)obj).Close();
        }

        private void Cancel(object obj)
        {
            ((System.Windows.Window)obj).DialogResult = false;
            ((System.Windows.Window)obj).Close();
        }
    }

    public class CPreProcessProperties : IPropertyListEvent
    {
        CSignal _OriginalSignal;

        CSignal _CopySignal = new CSignal();

        public CSignal Signal
        {
            get { return _CopySignal; }
            // Properties are matched by Name: every saved property of the original needs a
            // property with the same name in the copy, or Find returns null and the assignment
            // throws.
            set
            {
                _OriginalSignal = value;

                _CopySignal.SignalType = _OriginalSignal.SignalType;

                foreach (CProperty cProperty in _OriginalSignal.Properties.FindAll(x => x.Value.Save))
                    _CopySignal.Properties.Find(x => x.Name == cProperty.Name).Value.Value = cProperty.Value.Value;
            }
        }

        public event System.Action<System.Collections.Generic.List<CProperty>> ShowProperties;

        /// <summary>
        /// Only properties flagged Save are written back, which mirrors what the setter copied in.
        /// </summary>
        public void AssumeChanges()
        {
            foreach (CProperty cProperty in _CopySignal.Properties.FindAll(x => x.Value.Save))
                _OriginalSignal.Properties.Find(x => x.Name == cProperty.Name).Value.Value = cProperty.Value.Value;
        }

        public void ShowFrameProperties()
        {
            ShowProperties?.Invoke(Signal.Properties);
        }

    }
}
