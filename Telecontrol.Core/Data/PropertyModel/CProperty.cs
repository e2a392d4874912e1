/*
 * Describes one configurable property through its identity strings, an optional WPF control,
 * descriptions, control settings, a value and its visual behaviour. Changes inside the value
 * object are raised again as PropertyChanged, and changes inside the behaviour object as
 * BehaviorChanged. Clone makes deep copies of the descriptions, control properties, value and
 * behaviour, shares the control reference, and connects the copy's own forwarding handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.PropertyModel.SubClasses;

namespace TelecontrolCore.Data.PropertyModel
{
    /// <summary>
    /// Klasse für die Properties
    /// </summary>
    public class CProperty
    {
        #region public interface
        public string Name { get; set; }
        public CPropertyModel.Protocol Protocol { get; set; }
        public string CfgTag { get; set; }
        public string TemplateName { get; set; }
        public string OwnerClass { get; set; }
        public Type ControlType { get; set; }
        public Control Control { get; set; }
        public object IOwner { get; set; }
        public string Window { get; set; }
        public CDescriptionList Description { get; set; } = new CDescriptionList();
        public List<CControlProperty> ListOfControlProp { get; set; } = new List<CControlProperty>();
        public CPropValue Value { get; set; } = new CPropValue();
        public CVisualBehavior VisualBehavior { get; set; } = new CVisualBehavior();

        public delegate void ValueChangedEventHandler(CProperty cProperty, string sNewValue, string sLastValue);
        public event ValueChangedEventHandler PropertyChanged;
        public event Action<CProperty> BehaviorChanged;


        public CProperty()
        {
            // Value changes of the initial CPropValue are forwarded as PropertyChanged, and changes
            // of the initial behaviour as BehaviorChanged; replacing either through its setter
            // loses the subscription unless it is added again.
            this.Value.ValueChanged += this.Event_ValueChanged;
            this.VisualBehavior.BehaviorChanged += this.VisualBehavior_BehaviorChanged;
        }


        private void Event_ValueChanged(CProperty cProperty, string sNewValue, string sLastValue)
        {
            // The incoming sender argument is ignored, so subscribers always receive this
            // instance. The event also fires for an unchanged value, but only a real change, such
            // as "1" to "2", marks the data as dirty.
            PropertyChanged?.Invoke(this, sNewValue, sLastValue);
            if (sLastValue != sNewValue)
            {
                CDataManager.IsDirty();
            }
        }

        public object Clone()
        {
            CProperty cClone = new CProperty();
            cClone.Protocol = this.Protocol;
            cClone.Name = this.Name;
            cClone.CfgTag = this.CfgTag;
            cClone.OwnerClass = this.OwnerClass;
            cClone.ControlType = this.ControlType;
            cClone.Window = this.Window;
            // IOwner is not copied, so the clone has no owner until one is assigned.
            foreach (CPropDescription cDesc in this.Description)
            {
                cClone.Description.Add((CPropDescription)cDesc.Clone());
            }
            foreach (CControlProperty cCtrlProp in this.ListOfControlProp)
            {
                cClone.ListOfControlProp.Add((CControlProperty)cCtrlProp.Clone());
            }
            // These assignments replace the objects the clone's constructor subscribed to, so the
            // clone's handlers are attached to the copied behaviour and value further down.
            cClone.VisualBehavior = (CVisualBehavior)this.VisualBehavior.Clone();
            cClone.Value = (CPropValue)this.Value.Clone();
            // The control is shared by reference, so the original and the clone point at the same
            // UI element.
            cClone.Control = this.Control;
            cClone.TemplateName = this.TemplateName;
            cClone.VisualBehavior.BehaviorChanged += cClone.VisualBehavior_BehaviorChanged;
            cClone.Value.ValueChanged += cClone.Event_ValueChanged;
            return cClone;
        }

        private void VisualBehavior_BehaviorChanged(CVisualBehavior obj)
        {
            BehaviorChanged?.Invoke(this);
        }
        #endregion
    }
}
