/*
 * Holds a control's disabled and invisible flags together with the lists of conditions under which
 * each flag applies. Every assignment to a flag raises BehaviorChanged with the instance, even
 * when the value does not change. Clone copies both condition lists entry by entry but not the
 * flags or event subscribers, so the copy starts enabled and visible.
 */
using System;
using System.Collections.Generic;

namespace TelecontrolCore.Data.PropertyModel.SubClasses
{
    public class CVisualBehavior
    {
        public   event Action<CVisualBehavior> BehaviorChanged;

        private bool _IsDisable = false;

        public   bool IsDisable
        {
            get
            {
                return _IsDisable;
            }
            set
            {
                _IsDisable = value;
                BehaviorChanged?.Invoke(this);
            }
        }

        private bool _IsInvisible = false;

        public   bool IsInvisible
        {
            get
            {
                return _IsInvisible;
            }
            set
            {
                _IsInvisible = value;
                BehaviorChanged?.Invoke(this);
            }
        }

        public   List<CBehavior> InvisibleCondition { get; set; } = new List<CBehavior>();
        public   List<CBehavior> DisableCondition { get; set; } = new List<CBehavior>();

        public   object Clone()
        {
            CVisualBehavior oNewBehavior = new CVisualBehavior();
            this.InvisibleCondition.ForEach(x => oNewBehavior.InvisibleCondition.Add((CBehavior)x.Clone()));
            this.DisableCondition.ForEach(x => oNewBehavior.DisableCondition.Add((CBehavior)x.Clone()));
            return oNewBehavior;
        }
    }

    public class CBehavior
    {
        public   string ObjectName { get; set; }
        public   List<string> Condition { get; set; } = new List<string>();

        public   object Clone()
        {
            CBehavior oNewBehavior = new CBehavior();
            oNewBehavior.ObjectName = this.ObjectName;
            // Copies the condition strings into the new instance's own list, so adding to the
            // copy's list leaves the original untouched.
            this.Condition.ForEach(x => oNewBehavior.Condition.Add(x));
            return oNewBehavior;
        }
    }
}
