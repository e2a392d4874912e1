/*
 * Keeps a list of CProject entries and tracks one of them as Current, chosen by device ID. Setting
 * DeviceID selects the matching project, or a fresh CProject when none matches. AddProject appends
 * a project and makes it current. Clear resets the list, Current and the stored ID together.
 */
namespace TelecontrolCore.Data.Protocol
{
    using System;
    using System.Collections.Generic;
    using TelecontrolCore.Data;
    using TelecontrolCore.Data.Protocol;
    using TelecontrolCore.Data.PropertyModel;

    public class CProjectList
    {
        #region Public Properties

        public CProject Current { get; private set; }

        public Guid DeviceID
        {
            get
            {
                return this._DeviceID;
            }
            set
            {
                // When no project matches, the new CProject is not added to the list, so
                // RemoveProject and later DeviceID lookups will not find it.
                if (this._lProjectList.Exists((CProject x) => x.DeviceID == value))
                {
                    // Find returns the first match, so if two projects share a device ID only the
                    // earlier added one is ever selected.
                    this.Current = this._lProjectList.Find((CProject x) => x.DeviceID == value);
                }
                else
                {
                    this.Current = new CProject();
                }

                this._DeviceID = value;
            }
        }

        #endregion Public Properties

        #region Public Methods

        public void AddProject(CProject cProject)
        {
            this._lProjectList.Add(cProject);
            this.Current = cProject;
        }

        public void RemoveProject(Guid DeviceID)
        {
            if (this._lProjectList.Exists((CProject x) => x.DeviceID == DeviceID))
            {
                // RemoveAll drops every project with that ID. Current and the stored DeviceID are
                // not touched here.
                this._lProjectList.RemoveAll((CProject x) => x.DeviceID == DeviceID);
            }
        }

        public void Clear()
        {
            this._lProjectList.Clear();
            this.Current = null;
            this._DeviceID = Guid.Empty;
        }

        #endregion Public Methods

        #region Private Fields

        private Guid _DeviceID = Guid.Empty;

        #endregion Private Fields

        #region Private Properties

        private List<CProject> _lProjectList { get; set; } = new List<CProject>();

        #endregion Private Properties
    }
}
