/*
 * Binds a WPF ComboBox to a CProperty. It fills the box with signal items or enum items and
 * selects the stored value. On each selection change it writes the item's Value into the property
 * held in the box's Tag. It then updates the signals referenced by every property whose invisible
 * or disable condition names the changed property.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TelecontrolCore.Data;
using TelecontrolCore.Data.CODESYS;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.Mapping.Objects;
using TelecontrolCore.Data.Plausibility;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data.Protocol.Basic;

namespace TelecontrolCore.ViewModel.Controls
{
    class CComboBox : CComboBoxBase
    {
        private ComboBox _TargetComboBox;
        private CProperty _cProp;
        private Grid _cParentGrid;
        private ResourceDictionary _rcDataTemplates = new ResourceDictionary();
        public CComboBox(ComboBox TargetComboBox, CProperty cProp, ResourceDictionary rcDataTemplates, Grid cParentGrid) : base(cProp)
        {
            _TargetComboBox = TargetComboBox;
            _cProp = cProp;
            _cParentGrid = cParentGrid;
            _rcDataTemplates = rcDataTemplates;

            // The handler is attached before SetComboBox sets SelectedItem, so the initial
            // selection also runs it. That writes back the same value and refreshes dependencies.
            _TargetComboBox.SelectionChanged += Event_Control_SelectionChanged;
            
            SetComboBox();
        }
        private void SetComboBox()
        {
            var ItemSource = new List<CComboxItem>();
            if(_cProp.Value.IsVariable)
            {
                _TargetComboBox.ItemTemplate = (DataTemplate)_rcDataTemplates["cmbTemplateSignal"];
                ItemSource = GetSignalList();
                _TargetComboBox.ItemsSource = ItemSource;
                if (string.IsNullOrEmpty(_cProp.Value.Value) == false)
                {
                    // Reformatting puts the stored GUID into the lowercase hyphenated form used
                    // for comparison with item values.
                    Guid.TryParse(_cProp.Value.Value, out Guid guidID);
                    var item = ItemSource.Find(x => x.Value == guidID.ToString());
                    if (item != null)
                    {
                        _TargetComboBox.SelectedItem = item;
                        _TargetComboBox.Text = item.Text;
                    }
                }
            }
            else
            {
                _TargetComboBox.ItemTemplate = (DataTemplate)_rcDataTemplates["cmbTemplateDefault"];
                ItemSource = GetEnumList();
                _TargetComboBox.ItemsSource = ItemSource;
                // An enum property without a default value shows an error and leaves the box
                // unselected.
                if (string.IsNullOrEmpty(_cProp.Value.Value))
                    MessageBox.Show("Fehler, no Default value of the Combobox '" + _cProp.Name + "' defined");
                else
                {
                    var item = ItemSource.Find(x => x.Value == _cProp.Value.Value);
                    if (item != null)
                        _TargetComboBox.SelectedItem = item;
                }
            }
        }

        private void Event_Control_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cComboBox = ((ComboBox)sender);
            // The property comes from the sender's Tag, so the Tag must hold a CProperty.
            var cRaiseProperty = (CProperty)cComboBox.Tag;

            // A null selection, such as after the items are replaced, leaves the stored value
            // unchanged.
            if (cComboBox.SelectedItem != null)
            {
                cRaiseProperty.Value.Value = ((CComboxItem)(cComboBox.SelectedItem)).Value;
                Update_SignalDependencies(cRaiseProperty);
            }
        }
        private void Update_SignalDependencies(CProperty cRaiseProperty)
        {
            if (cRaiseProperty.IOwner != null && cRaiseProperty.IOwner is IBaseElement)
            {
                var xAttachedTo = cRaiseProperty.IOwner as IBaseElement;
                // A property whose invisible and disable conditions both name the changed property
                // appears twice in this list, so its signals are updated twice.
                var xDependProp = xAttachedTo.Properties.FindAll(x => x.VisualBehavior.InvisibleCondition.Exists(y => y.ObjectName == cRaiseProperty.Name));
                xDependProp.AddRange(xAttachedTo.Properties.FindAll(x => x.VisualBehavior.DisableCondition.Exists(y => y.ObjectName == cRaiseProperty.Name)));
                foreach(var cProperty in xDependProp)
                {
                    // Signals are matched on either their ID or their PreProcessID.
                    var xDependentSignal = CDataManager.MappingList.Current?.GetSignals().FindAll(x => x.ID.ToString() == cProperty.Value.Value || x.PreProcessID.ToString() == cProperty.Value.Value);
                    if (xDependentSignal != null)
                        xDependentSignal.ForEach(x => x.LinkedObject.Update());
                }
            }
        }
    }
}
