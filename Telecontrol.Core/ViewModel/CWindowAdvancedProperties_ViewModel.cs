using System;
using System.Collections.Generic;
using System.Windows;
using TelecontrolCore.Data;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel
{
    /// <summary>
    /// View model for the advanced properties window.
    /// </summary>
    class CWindowAdvancedProperties_ViewModel
    {
        #region Property

        /// <summary>
        /// Advanced properties object for the UI.
        /// </summary>
        public CAdvancedProperties AdvancedProperties { get; set; }

        /// <summary>
        /// Command for ok
        /// </summary>
        public CCommand Command_Ok { get; set; }

        /// <summary>
        /// Command for cancel.
        /// </summary>
        public CCommand Command_Cancel { get; set; }

        #endregion Property

        #region Constructor

        /// <summary>
        /// Ini the view model.
        /// </summary>
        public CWindowAdvancedProperties_ViewModel()
        {
            //Ini commands.
            Command_Ok =        new CCommand(Ok, CanOK);
            // Cancel can always run. Ok waits on CanOK.
            Command_Cancel =    new CCommand(Cancel);
        }

        #endregion Constructor

        #region Command

        /// <summary>
        /// Comand for ok.
        /// </summary>
        /// <param name="obj">No param</param>
        /// <returns>can be executed.</returns>
        private bool CanOK(object obj)
        {
            //Can execute the command?
            return AdvancedProperties == null ||
                   AdvancedProperties.Element.HaveError == false;
        }

        /// <summary>
        /// Command for ok,
        /// </summary>
        /// <param name="obj">The window for closing, as sender object.</param>
        private void Ok(object obj)
        {
            //Assume changes.
            AdvancedProperties.AssumeChanges();

            ((Window)obj).DialogResult = true;
            ((Window)obj).Close();
        }

        /// <summary>
        /// Command for cancel.
        /// </summary>
        /// <param name="obj">The window for closing, as sender object.</param>
        private void Cancel(object obj)
        {
            ((Window)obj).DialogResult = false;
            ((Window)obj).Close();
        }

        #endregion Command

    }

    /// <summary>
    /// Class that edits a copy of an element and writes the saved properties back.
    /// </summary>
    public class CAdvancedProperties : IPropertyListEvent
    {
        #region Property

        /// <summary>
        /// The element that is currently selected.
        /// </summary>
        public Data.Protocol.Basic.IBaseElement Element
        {
            get
            {
                // The UI only ever sees the copy. Edits stay there until AssumeChanges writes them
                // to the original.
                return _CopyElement;
            }
            set
            {
                // Each assignment throws away the edits on the previous copy and takes a fresh
                // clone of the new element.
                _OriginalElement = value;
                // The cast expects Clone to return an IBaseElement. A null value throws here.
                _CopyElement = (Data.Protocol.Basic.IBaseElement)value.Clone();
            }
        }

        #region Field

        /// <summary>
        /// Copy object of the element.
        /// </summary>
        private Data.Protocol.Basic.IBaseElement _CopyElement;

        /// <summary>
        /// Original obj
        /// </summary>
        private Data.Protocol.Basic.IBaseElement _OriginalElement;

        #endregion Field

        #endregion Property

        #region Method

        /// <summary>
        /// Assume changes.
        /// </summary>
        public void AssumeChanges()
        {
            // Only properties flagged with Save are written back. Edits to other properties on the
            // copy are dropped.
            foreach (CProperty item in _CopyElement.Properties.FindAll(x => x.Value.Save == true))
            {
                // The values are written by name through SetProperty on the original, not by
                // replacing the element.
                _OriginalElement.SetProperty(item.Name, item.Value.Value);
            }
        }

        #endregion Method

        #region IPropertyListEvent

        /// <summary>
        /// Show the frame properties.
        /// </summary>
        /// <param name="sWindow">Window borderer.</param>
        public void ShowFrameProperties(string sWindow)
        {
            // Check that the event has a receiver.
            if (ShowProperties != null)
            {
                // Send the properties of the given window.
                ShowProperties.Invoke(this.Element.Properties.FindAll(x => x.Window == sWindow));
            }
        }

        /// <summary>
        /// Fire event that a new selection was performed.
        /// </summary>
        public event Action<System.Collections.Generic.List<CProperty>> ShowProperties;

        #endregion IPropertyListEvent
    }
}
