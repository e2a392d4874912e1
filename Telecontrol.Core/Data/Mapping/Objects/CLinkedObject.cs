/*
 * Answers, for one owning signal, which project elements refer to it, by matching property values
 * in the current project against the signal's ID or its PreProcessID rendered as strings. Only
 * properties that are neither disabled nor invisible count as links, and the output variants also
 * require the property's TypeDir to be "O". The two name properties build a display text of up to
 * 20 linked owners behind a localized heading. The constructor subscribes to the current project's
 * update event, and every event kind other than ProjectChanged is passed on to listeners of
 * LinkChanged.
 */
using System;
using System.Linq;
using TelecontrolCore.Data.PropertyModel;

namespace TelecontrolCore.Data.Mapping.Objects
{
    public class CLinkedObject
    {
        /// <summary>
        /// Set once in the constructor; its ID and PreProcessID are converted to strings again on
        /// every query, so a changed ID is seen by the next call.
        /// </summary>
        private CSignal _cOwnerSignal;
        /// <summary>
        /// This property returns text with all object names those are linked with the Signal ID
        /// </summary>
        public string ObjectsNames
        {
            get
            {
                // Counts every visible, enabled match, including those beyond the 20 that are
                // printed, so the ellipsis can be added afterwards.
                int iNum = 0;
                string sResult = string.Empty;
                if (IsLinked)
                {
                    // The outer filter does not check visibility; that and the owner type are
                    // checked per property below, so an element whose only matching property is
                    // hidden adds nothing.
                    foreach (var itfBaseElement in CDataManager.ProjectList.Current.Where(x => x.Properties.Any(y => y.Value.Value == _cOwnerSignal.ID.ToString())).ToList())
                    {
                        foreach (var cProperty in itfBaseElement.Properties.Where(y => y.Value.Value == _cOwnerSignal.ID.ToString()))
                        {
                            if ((cProperty.IOwner != null) && (cProperty.IOwner is Protocol.Basic.IBaseElement) && !cProperty.VisualBehavior.IsDisable && !cProperty.VisualBehavior.IsInvisible)
                            {
                                // Post-increment: matches 1 to 20 are appended; with 21 or more,
                                // iNum ends above 20 and the "..." line follows, while exactly 20
                                // matches give no ellipsis.
                                if (iNum++ < 20)
                                {
                                    sResult += "\n" + ((Protocol.Basic.IBaseElement)cProperty.IOwner).Text + " - " + cProperty.Description.GetText();
                                }
                            }
                        }
                    }
                    if (iNum > 20)
                    {
                        sResult += "\n...";
                    }
                    // Each entry is "\n<owner text> - <description>", appended after the localized
                    // msgSignalReference text.
                    return Language.CLanguageModel.GetText("msgSignalReference") + sResult;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// This property returns text with all object names those are linked with the Preprocess ID
        /// </summary>
        public string PreProcessObjectsNames
        {
            get
            {
                int iNum = 0;
                string sResult = string.Empty;
                // Same as ObjectsNames, but matched against PreProcessID, with the same
                // msgSignalReference heading.
                if (IsPreProcessLinked)
                {
                    foreach (var itfBaseElement in CDataManager.ProjectList.Current.Where(x => x.Properties.Any(y => y.Value.Value == _cOwnerSignal.PreProcessID.ToString())).ToList())
                    {
                        foreach (var cProperty in itfBaseElement.Properties.Where(y => y.Value.Value == _cOwnerSignal.PreProcessID.ToString()))
                        {
                            if ((cProperty.IOwner != null) && (cProperty.IOwner is Protocol.Basic.IBaseElement) && !cProperty.VisualBehavior.IsDisable && !cProperty.VisualBehavior.IsInvisible)
                            {
                                if (iNum++ < 20)
                                {
                                    sResult += "\n" + ((Protocol.Basic.IBaseElement)cProperty.IOwner).Text + " - " + cProperty.Description.GetText();
                                }
                            }
                        }
                    }
                    if (iNum > 20)
                    {
                        sResult += "\n...";
                    }
                    return Language.CLanguageModel.GetText("msgSignalReference") + sResult;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// This property returns True if some objects are linked to the Signals and this Signal is used as the output
        /// </summary>
        public bool IsLinkedToOutputs
        {
            get
            {
                // Unlike IsLinked, no exception is caught here.
                return CDataManager.ProjectList.Current.Any(x => x.Properties.Any(y => y.Value.Value == _cOwnerSignal.ID.ToString() && y.Value.TypeDir == "O" && !y.VisualBehavior.IsDisable && !y.VisualBehavior.IsInvisible));
            }
        }

        /// <summary>
        /// This property returns True if some objects are linked to the Signals
        /// </summary>
        public bool IsLinked
        {
            get
            {
                // Any exception during the scan is swallowed and reported as not linked.
                try
                {
                    return CDataManager.ProjectList.Current.Any(x => x.Properties.Any(y => y.Value.Value == _cOwnerSignal.ID.ToString() && !y.VisualBehavior.IsDisable && !y.VisualBehavior.IsInvisible));
                }
                catch (Exception)
                {

                }
                return false;
            }
        }


        /// <summary>
        /// This property returns True if some objects are linked 
        /// </summary>
        public bool IsPreProcessLinked
        {
            get
            {
                try
                {
                    return CDataManager.ProjectList.Current.Any(x => x.Properties.Any(y => y.Value.Value == _cOwnerSignal.PreProcessID.ToString() && !y.VisualBehavior.IsDisable && !y.VisualBehavior.IsInvisible));
                }
                catch (Exception)
                {

                }
                return false;
            }
        }

        /// <summary>
        /// This property returns True if some objects are linked to the Preprocess Signals and this Signal is used as the output
        /// </summary>
        public bool IsPreProcessLinkedToOutputs
        {
            get
            {
                return CDataManager.ProjectList.Current.Any(x => x.Properties.Any(y => y.Value.Value == _cOwnerSignal.PreProcessID.ToString() && y.Value.TypeDir == "O" && !y.VisualBehavior.IsDisable && !y.VisualBehavior.IsInvisible));
            }
        }

        public event Action<CLinkedObject> LinkChanged;

        /// <summary>
        /// Subscribes to the project that is current at construction time; a later change of
        /// CDataManager.ProjectList.Current does not move the subscription.
        /// </summary>
        public CLinkedObject(CSignal cOwner)
        {
            _cOwnerSignal = cOwner;
            CDataManager.ProjectList.Current.ProjectUpdated += Event_ProjectUpdated;
        }

        public void Update()
        {
            // The null check avoids invoking an event that has no subscribers, which would throw.
            if (LinkChanged != null)
            {
                LinkChanged(this);
            }
        }

        private void Event_ProjectUpdated(Protocol.CProject.ENUM_Event eEvent, Protocol.Basic.IBaseElement itfIElement)
        {
            // ProjectChanged events are ignored; all other event kinds raise LinkChanged, and the
            // element argument is not used.
            if (eEvent != Protocol.CProject.ENUM_Event.ProjectChanged)
            {
                Update();
            }
        }
    }
}
