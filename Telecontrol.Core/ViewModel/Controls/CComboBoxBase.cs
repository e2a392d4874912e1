/*
 * Builds the entries for combo boxes that edit one CProperty. GetEnumList lists the entries of the
 * property's enum. GetSignalList lists the mapping signals whose type fits, and can add a second
 * entry per signal for its preprocess variable. If the property's current value refers to a signal
 * that the filters left out, that signal is inserted anyway so the current selection can still be
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using TelecontrolCore.Data;
using TelecontrolCore.Data.Mapping.Objects;
using TelecontrolCore.Data.PropertyModel;

namespace TelecontrolCore.ViewModel.Controls
{
    internal abstract class CComboBoxBase
    {
        private CProperty _cProp;

        public CComboBoxBase(CProperty cProp)
        {
            _cProp = cProp;
        }

        #region Method

        protected List<CComboxItem> GetEnumList()
        {
            var lstCombo = new List<CComboxItem>();

            // The enum is looked up only once and then cached on the property value. Later calls
            // reuse it.
            if (_cProp.Value.ReferencedEnum == null)
                _cProp.Value.ReferencedEnum = CPropertyModel.GetEnum(_cProp.Value.Type,_cProp.Protocol);

            // If no enum is found, the list stays empty. Each entry's Value is the enum ID as
            // text.
            if (_cProp.Value.ReferencedEnum != null)
                foreach (CPropertyModel.CEnumItem cEnum in _cProp.Value.ReferencedEnum.Entries)
                    lstCombo.Add( new CComboxItem() { Value = cEnum.ID.ToString(), Tag = cEnum, Text = cEnum.Description.GetText() });

            return lstCombo;
        }

        /// <summary>
        /// Ermittelt die zur Verfügung stehenden Signale für die Einstellung 
        /// </summary>
        /// <returns></returns>
        protected List<CComboxItem> GetSignalList()
        {

            Guid guidID;
            Brush brush = Brushes.Black;
            string sPreProcessVar = String.Empty;

            // The candidates come from the current mapping, filtered and sorted by the property's
            // type and direction.
            var lstSignales = CDataManager.MappingList.Current.GetSignalsSorted(_cProp.Value.Type, _cProp.Value.TypeDir);

            List<CComboxItem> lstCombo = new List<CComboxItem>();
            // A first entry with a null Value lets the user clear the selection. Inserts below use
            // index 1 so this entry stays on top.
            lstCombo.Add(new CComboxItem() { Value = null, Tag = null, Text = "" });
            foreach (var cSignal in lstSignales)
            {
                // For output properties ("O"), signals already linked to outputs, directly or
                // through preprocessing, are shown in gray but can still be chosen.
                brush = ((_cProp.Value.TypeDir == "O") && (cSignal.LinkedObject.IsLinkedToOutputs || cSignal.LinkedObject.IsPreProcessLinkedToOutputs)) ? Brushes.Gray : Brushes.Black;

                // When ShowOnlyVarnames is set, only signals with a non-empty Variable are listed;
                // otherwise every signal is.
                if (!CDataManager.AppProperties.ShowOnlyVarnames || (!string.IsNullOrEmpty(cSignal.Variable) && CDataManager.AppProperties.ShowOnlyVarnames))
                {
                    if (cSignal.IsDataType(_cProp.Value.Type))
                        lstCombo.Add(new CComboxItem() { Value = cSignal.ID.ToString(), Tag = cSignal, Text = cSignal.ToString(), Foreground = brush });
                }


                // A signal can add a second entry, keyed by its PreProcessID and shown with the
                // event icon.
                if ((cSignal.Properties.Exists(x => x.Name == "SignalPreprocess_Varname")) && cSignal.IsPreProcessDataType(_cProp.Value.Type))
                {
                    sPreProcessVar = cSignal.PreProcessVariable;

                    if (!CDataManager.AppProperties.ShowOnlyVarnames || (!string.IsNullOrEmpty(sPreProcessVar) && CDataManager.AppProperties.ShowOnlyVarnames))
                    {
                        // For example, Text "Pump" with preprocess variable "avg" is shown as
                        // "Pump {avg}".
                        sPreProcessVar = string.IsNullOrEmpty(sPreProcessVar) ? cSignal.Text : cSignal.Text + " {" + sPreProcessVar + "}";

                        lstCombo.Add(new CComboxItem()
                        {
                            Value = cSignal.PreProcessID.ToString()
                            ,
                            Tag = cSignal
                            ,
                            Text = sPreProcessVar
                            ,
                            ImageString = "/Resources/Event16.png"
                            ,
                            Foreground = brush
                        });
                    }
                }
            }

            // If variable not in Signal-List
            // IO-Variable:
            Guid.TryParse(_cProp.Value.Value, out guidID);
            CSignal cRefSignal = CDataManager.MappingList.Current.GetSignals().Find(delegate (CSignal x) { return x.ID == guidID; });
            // Keeps a selected signal visible even when the ShowOnlyVarnames or data type filter
            // dropped it. It is placed right under the empty entry.
            if (cRefSignal != null && !lstCombo.Exists(x => x.Value == cRefSignal.ID.ToString()))
            {
                lstCombo.Insert(1, new CComboxItem() { Value = cRefSignal.ID.ToString(), Tag = cRefSignal, Text = cRefSignal.ToString() });
            }
            else
            {
                //PreProcess-Variable:
                cRefSignal = CDataManager.MappingList.Current.GetSignals().Find(x => x.PreProcessID == guidID);
                // If the value is not a missing signal ID, it is tried as a PreProcessID. This
                // fallback entry uses Name, not Text, and has no icon.
                if (cRefSignal != null && !lstCombo.Exists(x => x.Value == cRefSignal.PreProcessID.ToString()))
                {
                    sPreProcessVar = string.IsNullOrEmpty(cRefSignal.PreProcessVariable) ? cRefSignal.Name : cRefSignal.Name + " {" + cRefSignal.PreProcessVariable + "}";
                    lstCombo.Insert(1, new CComboxItem() { Value = cRefSignal.PreProcessID.ToString(), Tag = cRefSignal, Text = sPreProcessVar });
                }
            }

            return lstCombo;
        }
        #endregion Method
    }

}
