/*
 * Binds an Actipro AutoCompleteBox to a CProperty, so the user can pick or type either a signal
 * reference or an enumeration value. Key-up and lost-keyboard-focus events both go to one handler.
 * F2 opens the platform input assistant. Return or leaving the box commits the text: empty text
 * deletes the reference, a selected item changes it, and free text creates a new local signal.
 * After any change to the stored value, the linked objects of the affected signals are updated.
 * _sCurrentText holds the last committed text and is put back when a typed or assistant-chosen
 * variable is rejected.
 */
using ActiproSoftware.Windows.Controls.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TelecontrolCore.Data;
using TelecontrolCore.Data.CODESYS;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.Mapping.Objects;
using TelecontrolCore.Data.Plausibility;
using TelecontrolCore.Data.PropertyModel;

namespace TelecontrolCore.ViewModel.Controls
{
    class CAutoCompleteBox : CComboBoxBase
    {
        private AutoCompleteBox _TargetAutoCompleteBox;
        private CProperty _cProp;
        /// <summary>
        /// Set while the handler runs, so focus and key events raised during a commit (for example
        /// when a message box takes focus) do nothing instead of committing a second time.
        /// </summary>
        private bool _xLostFocusActive = false;
        private ResourceDictionary _rcDataTemplates = new ResourceDictionary();
        /// <summary>
        /// Last text the box accepted. It is restored when validation rejects new input.
        /// </summary>
        private string _sCurrentText = string.Empty;
        public CAutoCompleteBox(AutoCompleteBox TargetAutoCompleteBox, CProperty cProp, ResourceDictionary rcDataTemplates) : base(cProp)
        {
            _TargetAutoCompleteBox = TargetAutoCompleteBox;
            _cProp = cProp;
            _rcDataTemplates = rcDataTemplates;

            // KeyUp shares the lost-focus handler. The handler tells the two apart by the type of
            // the event args and by the routed event name.
            _TargetAutoCompleteBox.KeyUp += AutoCompleteBox_LostFocus;
            _TargetAutoCompleteBox.LostKeyboardFocus += AutoCompleteBox_LostFocus;
            
            SetComboBox_AutoComplete();
        }
        /// <summary>
        /// Rebuilds the items from the property in the control's Tag, not from _cProp. If the popup
        /// is open with a selection, it copies that item's text into the box and closes the popup.
        /// </summary>
        public void UpdateItemList()
        {
            var cProp = _TargetAutoCompleteBox.Tag as CProperty;
            var ItemSource = new List<CComboxItem>();
            if (cProp.Value.IsVariable)
            {
                ItemSource = GetSignalList();
                _TargetAutoCompleteBox.ItemsSource = ItemSource;
            }
            else
            {
                ItemSource = GetEnumList();
                _TargetAutoCompleteBox.ItemsSource = ItemSource;
            }

            if(_TargetAutoCompleteBox.IsPopupOpen && _TargetAutoCompleteBox.SelectedItem != null)
            {
                _TargetAutoCompleteBox.Text = _TargetAutoCompleteBox.SelectedItem.ToString();
                _TargetAutoCompleteBox.IsPopupOpen = false;
            }
        }
        private void SetComboBox_AutoComplete()
        {
            _TargetAutoCompleteBox.PlaceholderText = "Variable";
            _TargetAutoCompleteBox.Text = "";
            // Both paths point at CComboxItem.Text, so the string filter matches the same text
            // that is shown.
            _TargetAutoCompleteBox.TextMemberPath = "Text";
            _TargetAutoCompleteBox.DisplayMemberPath = "Text";
            _TargetAutoCompleteBox.DataFilter = new AutoCompleteBoxStringFilter();
            _TargetAutoCompleteBox.IsPopupOpenedOnFocus = true;
            

            var ItemSource = new List<CComboxItem>();
            if (_cProp.Value.IsVariable)
            {
                _TargetAutoCompleteBox.ItemTemplate = (DataTemplate)_rcDataTemplates["cmbTemplateSignal"];
                ItemSource = GetSignalList();
                _TargetAutoCompleteBox.ItemsSource = ItemSource;
                if (string.IsNullOrEmpty(_cProp.Value.Value) == false)
                {
                    // Parsing and reformatting puts the stored value into the lowercase hyphenated
                    // GUID form that Guid.ToString produces. A stored GUID written in uppercase
                    // still matches its item this way.
                    Guid.TryParse(_cProp.Value.Value, out Guid guidID);
                    var item = ItemSource.Find(x => x.Value == guidID.ToString());
                    if (item != null)
                    {
                        _TargetAutoCompleteBox.SelectedItem = item;
                        _TargetAutoCompleteBox.Text = item.Text;
                    }
                }
            }
            else
            {
                _TargetAutoCompleteBox.ItemTemplate = (DataTemplate)_rcDataTemplates["cmbTemplateDefault"];
                ItemSource = GetEnumList();
                _TargetAutoCompleteBox.ItemsSource = ItemSource;
                // An enum property must carry a default value. Without one, an error box is shown
                // and nothing is selected.
                if (string.IsNullOrEmpty( _cProp.Value.Value))
                    MessageBox.Show("Fehler, no Default value of the Combobox '" + _cProp.Name + "' defined");
                else
                {
                    // Enum items are matched by exact string equality with the stored value.
                    var item = ItemSource.Find(x => x.Value == _cProp.Value.Value);
                    if (item != null)
                        _TargetAutoCompleteBox.SelectedItem = item;
                }
            }

            // The starting text becomes the baseline that rejected input falls back to.
            _sCurrentText = _TargetAutoCompleteBox.Text;
        }

        private void AutoCompleteBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!_xLostFocusActive)
            {
                _xLostFocusActive = true;

                if (e is KeyEventArgs && ((KeyEventArgs)e).Key == Key.F2)
                {
                    // Whatever text the assistant leaves in the box becomes the new baseline.
                    ShowInputAssistent();
                    _sCurrentText = _TargetAutoCompleteBox.Text;
                }
                else if (e is KeyEventArgs && ((KeyEventArgs)e).Key == Key.Return || e.RoutedEvent.Name == "LostKeyboardFocus")
                {
                    // Order matters: empty text deletes, then a selected item changes the
                    // reference, and only text with no selection is taken as a new variable name.
                    if (string.IsNullOrEmpty(_TargetAutoCompleteBox.Text))
                        this.ReferencedSignal_Delete();
                    else if (_TargetAutoCompleteBox.SelectedItem != null)
                        this.ReferencedSignal_Change();
                    else
                        this.ReferencedSignal_New();

                    // Taken after the commit, because ReferencedSignal_New may have rewritten the
                    // text (keyword-checked or restored).
                    _sCurrentText = _TargetAutoCompleteBox.Text;
                }

                // Only the call that set the flag clears it, so a nested call cannot.
                _xLostFocusActive = false;
            }
        }
        private void ReferencedSignal_Delete()
        {
            // The matching signals are collected before the value is cleared, because afterwards
            // nothing matches their ID or PreProcessID. With no current mapping list the result is
            // null and no updates run.
            var xSignals = CDataManager.MappingList.Current?.GetSignals().FindAll(x => x.ID.ToString() == _cProp.Value.Value || x.PreProcessID.ToString() == _cProp.Value.Value);
            _cProp.Value.Value = string.Empty;

            //--- Update Dependencies
            if (xSignals != null)
                xSignals.ForEach(x => x.LinkedObject.Update());

        }

        private void ReferencedSignal_Change()
        {
            // The signal comes from the Tag of the selected item. The dependencies below are
            // searched with the value from before the overwrite, so signals under both the old and
            // the new reference get updated.
            var cOldSignal = (_TargetAutoCompleteBox.SelectedItem as CComboxItem)?.Tag as CSignal;
            var xDependencies = CDataManager.MappingList.Current?.GetSignals().FindAll(x => x.ID.ToString() == _cProp.Value.Value || x.PreProcessID.ToString() == _cProp.Value.Value);
            
            _cProp.Value.Value = (_TargetAutoCompleteBox.SelectedItem as CComboxItem).Value;

            //--- Update Dependencies
            cOldSignal?.LinkedObject.Update();
            if (xDependencies != null)
                xDependencies.ForEach(x => x.LinkedObject.Update());
        }

        private void ReferencedSignal_New()
        {
            // Dotted names with the plug-in active are checked by the automation platform. Only
            // result 1 leads to adding a signal.
            if (CDataManager.PlugInActive && _TargetAutoCompleteBox.Text.Contains("."))
            {
                var nErrorCode = CAutomationPlatform.CheckVariable(_TargetAutoCompleteBox.Text, _cProp.Value.TypeDir, _cProp.Value.Type);
                if (nErrorCode == 1)
                {
                    AddNewLocalSignal(_TargetAutoCompleteBox.Text);
                }
                else
                {
                    MessageBox.Show(CAutomationPlatform.GetVariable_ErrorText(nErrorCode), CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    // On rejection, the rejected text is copied to the clipboard and the box
                    // reverts to the last committed text.
                    Clipboard.SetText(_TargetAutoCompleteBox.Text);
                    _TargetAutoCompleteBox.Text = _sCurrentText;
                }

            }
            else
            {
                // Otherwise the name goes through the keyword check and is added as a GVL
                // variable.
                _TargetAutoCompleteBox.Text = CCheckKeywords.Check_VarName(_TargetAutoCompleteBox.Text);
                AddNewLocalSignal(_TargetAutoCompleteBox.Text, true);
            }
        }

        /// <summary>
        /// Registers a local signal in the current mapping list. Guid.Empty means nothing was
        /// added, and the property is left untouched. The GUID is returned in every case.
        /// </summary>
        private Guid AddNewLocalSignal(string sVarname, bool xIsGVLVariable = false)
        {
            var guidID = CDataManager.MappingList.Current.AddLocal(sVarname, _cProp.Value, xIsGVLVariable);
            if (guidID != Guid.Empty)
            {
                _cProp.Value.Value = guidID.ToString();
                (CDataManager.MappingList.Current?.GetElement(guidID) as CSignal)?.LinkedObject.Update();
            }

            return guidID;
        }
        private void ShowInputAssistent()
        {

            var cNewSignal = this.ShowInputAssistentAndReturnSignal(_cProp);
            if (cNewSignal != null)
            {
                _TargetAutoCompleteBox.Text = cNewSignal.Variable;
                _cProp.Value.Value = cNewSignal.ID.ToString();
                cNewSignal.LinkedObject.Update();

                // The list is rebuilt so it contains the new signal, which is then selected by its
                // GUID.
                _TargetAutoCompleteBox.ItemsSource = GetSignalList();
                _TargetAutoCompleteBox.SelectedItem = ((List<CComboxItem>)_TargetAutoCompleteBox.ItemsSource).Find(x => x.Value == cNewSignal.ID.ToString());
            }
        }

        private CSignal ShowInputAssistentAndReturnSignal(CProperty cProperty)
        {
            // The assistant returns a variable path for the property's type. An empty result
            // yields null.
            var sInputValue = CAutomationPlatform.ShowF2InputAssistent(cProperty.Value.Type);
            if (string.IsNullOrEmpty(sInputValue) == false)
            {
                if (sInputValue.StartsWith("IoConfig_Globals_Mapping."))
                {
                    // Paths under the mapping global list refer to existing signals, which are
                    // looked up by variable name after the prefix is removed. If none is found,
                    // the result is null.
                    sInputValue = sInputValue.Replace("IoConfig_Globals_Mapping.", "");
                    var signal = CDataManager.MappingList.Current.GetSignals().Find(x => x.Variable == sInputValue);
                    if (signal != null)
                        return signal;
                }
                else
                {
                    // Other paths are validated like typed input. Only result 1 leads to adding a
                    // signal.
                    var nErrorCode = CAutomationPlatform.CheckVariable(sInputValue, _cProp.Value.TypeDir, _cProp.Value.Type);
                    if (nErrorCode == 1)
                    {
                        var guid = AddNewLocalSignal(sInputValue);
                        return CDataManager.MappingList.Current.GetElement(guid) as CSignal;
                    }
                    else
                    {
                        MessageBox.Show(CAutomationPlatform.GetVariable_ErrorText(nErrorCode), CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Hand);
                        Clipboard.SetText(sInputValue);
                        _TargetAutoCompleteBox.Text = _sCurrentText;
                    }
                }
            }

            return null;
        }
    }
}
