/*
 * Builds a property editor at run time from a list of CProperty descriptions and writes user edits
 * back into each property's value. Assigning an IPropertyListEvent subscribes to its
 * ShowProperties event, and each firing rebuilds the grid. For each property, a control of its
 * ControlType is created by reflection, configured from string-valued control settings, filled
 * with the property's value and wired to write changes back. Hovering a control fills the tooltip
 * labels. Signal-name and locals updates refresh the auto-complete boxes of the current showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Editors;
using System.Reflection;
using TelecontrolCore.Data.PropertyModel;
using System.Windows.Data;
using Oblerio.DRAVABEX.Shared.Controls.StandardControls;
using TelecontrolCore.ViewModel.Controls;
using TelecontrolCore.Data;
using System.Windows.Input;
using TelecontrolCore.Data.PropertyModel.SubClasses;

namespace TelecontrolCore.View.UserInterface
{
    /// <summary>
    /// Interaktionslogik für UIPropertyBox.xaml
    /// </summary>
    public partial class UIPropertyBox : UserControl
    {
        #region DependencyProperty - PropertyListEvent
        /// <summary>
        /// The property is registered under the name "ListEvent"; each new value goes through
        /// OnListEventChanged to Register, which subscribes to that source's ShowProperties.
        /// </summary>
        public static readonly DependencyProperty PropertyListEventProperty = DependencyProperty.Register("ListEvent", typeof(IPropertyListEvent), typeof(UIPropertyBox), new UIPropertyMetadata(OnListEventChanged));

        public IPropertyListEvent ListEvent
        {
            get { return (IPropertyListEvent)GetValue(PropertyListEventProperty); }
            set { SetValue(PropertyListEventProperty, value); }
        }

        private static void OnListEventChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            (o as UIPropertyBox).Register((IPropertyListEvent)args.NewValue);
        }

        private void Register(IPropertyListEvent itfListEvent)
        {
            // Setting the property to null subscribes nothing, so the box simply stops receiving
            // new lists from that assignment.
            if (itfListEvent != null)
            {
                itfListEvent.ShowProperties += new Action<List<CProperty>>(ItfListEvent_ShowProperties);
            }
        }

        private void ItfListEvent_ShowProperties(List<CProperty> obj)
        {
            ShowProperties(obj);
        } 
        #endregion

        /// <summary>
        /// Holds the wrappers of the auto-complete boxes in the current showing only;
        /// ShowProperties clears it, so list refreshes never reach controls that were removed from
        /// the grid.
        /// </summary>
        private List<CAutoCompleteBox> _lAutoComleteBoxes = new List<CAutoCompleteBox>();

        public UIPropertyBox()
        {
            InitializeComponent();

            // Both subscriptions are made once per instance; CDataManager.MappingList.Current is
            // read here, so later locals updates are heard from that mapping object.
            Data.Mapping.Objects.CSignal.SignalVariableNameChanged += UpdateAutoCompleteBox_ItemList;
            CDataManager.MappingList.Current.LocalsUpdated += Current_LocalsUpdated;            
        }

        private void ShowProperties(List<CProperty> ListOfProperties)
        {
            // Clearing the grid, the wrapper list and both tooltip labels first makes every call
            // replace the previous showing completely; a null list leaves the box empty.
            gdPropertyGrid.Children.Clear();
            _lAutoComleteBoxes.Clear();
            lblTooltip.Text = string.Empty;
            lblTooltipHeader.Content = string.Empty;

            if (ListOfProperties != null)
            {
                foreach (var oProp in ListOfProperties)
                {
                    CreateControl(oProp);
                }
            }
        }
        
        private void CreateControl(CProperty cMainProp)
        {   
            // A property without a ControlType gets no control and is skipped entirely.
            if (cMainProp.ControlType != null)
            { 
                // The handler of an earlier showing is removed first, so showing the same CProperty
                // again keeps one subscription.
                cMainProp.BehaviorChanged -= new Action<CProperty>(Event_PropertyBehaviorChanged);
                cMainProp.BehaviorChanged += new Action<CProperty>(Event_PropertyBehaviorChanged);               
                
                // ControlType needs a public parameterless constructor and must derive from
                // Control, otherwise creation or the cast throws.
                Control cNewControl = (Control)Activator.CreateInstance(cMainProp.ControlType);
                // The Tag back-reference lets the event handlers find their CProperty, and
                // cMainProp.Control lets Event_PropertyBehaviorChanged reach the control later.
                cNewControl.Tag = cMainProp;
                cMainProp.Control = cNewControl;
                cNewControl.FontFamily = new FontFamily("Arial");
                cNewControl.FontSize = 11;

                foreach (var cProp in cMainProp.ListOfControlProp)
                {
                    // Each ListOfControlProp entry names a public property of the control by exact
                    // name; its string value is converted to that property's type by the branches
                    // below.
                    PropertyInfo pProp = cNewControl.GetType().GetProperties().Where(x => x.Name == cProp.Name).FirstOrDefault();
                    //check if the property is optional (property = nullable) -> required!! 
                    //Example: Column - property optional -> when assigne none happens an exception -> will be converted to Value = null (type Nullable<int>)
                    if (pProp != null)
                    {
                        object value = null;
                        //special cases
                        if (pProp.PropertyType == typeof(Thickness))                       
                        {
                            value = StringToThickness(cProp.Value);
                        }
                        else if (pProp.PropertyType.IsEnum)
                        {
                            // Enum.Parse needs an exact member name of the enum, for example
                            // "Center" for a HorizontalAlignment property; unknown names throw.
                            value = Convert.ChangeType(Enum.Parse(pProp.PropertyType, cProp.Value), pProp.PropertyType);
                        }
                        else if (Nullable.GetUnderlyingType(pProp.PropertyType) != null)
                        {
                            // For a Nullable target, an empty string yields null. The check below
                            // lets that null through, so for example "" for an int? property
                            // clears it.
                            value = ConvertNullable(cProp.Value, pProp.PropertyType);
                        }
                        else if(pProp.PropertyType == typeof(Brush))
                        {
                            // The brush converter accepts colour names or hex strings, such as
                            // "Red" or "#FF0000".
                            value = (Brush)System.ComponentModel.TypeDescriptor.GetConverter(typeof(Brush)).ConvertFromString(cProp.Value);
                        }
                        else if (pProp.PropertyType == typeof(System.Windows.FontWeight))
                        {
                            value = (System.Windows.FontWeight)System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Windows.FontWeight)).ConvertFromString(cProp.Value);
                        }    
                        else
                        {                            
                            // All other types go through Convert.ChangeType with the current
                            // culture, so "1.5" for a double depends on the machine's decimal
                            // separator, unlike SetControlProperty, which uses the invariant
                            // culture.
                            value = Convert.ChangeType(cProp.Value, pProp.PropertyType);                                                       
                        }

                        // A null result is only written to Nullable targets; any other null shows
                        // the debug message and leaves the control's default.
                        if (value != null || Nullable.GetUnderlyingType(pProp.PropertyType) != null)
                        {
                            pProp.SetValue(cNewControl, value, null);     
                        } 
                        else
                            MessageBox.Show("DEBUG: Der Typ '" + pProp.PropertyType.Name + "' ist nicht implementiert", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    else
                        MessageBox.Show("DEBUG: Die Property '" + cProp.Name + "' des Objects '" + cMainProp.Name + "' konnte nicht gefundn werden.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                // The CProperty's VisualBehavior is applied at creation only when the settings
                // list names neither IsEnabled nor IsHitTestVisible, so explicit entries win here;
                // later BehaviorChanged events still apply the behavior.
                if (!cMainProp.ListOfControlProp.Exists(x => x.Name == "IsEnabled"))
                {
                    if(!cMainProp.ListOfControlProp.Exists(x => x.Name == "IsHitTestVisible"))
                    {
                        Event_PropertyBehaviorChanged(cMainProp);   
                    }
                }

                if(cNewControl is Int32EditBox || cNewControl is DoubleEditBox)
                {
                    // Max, Min and Value must be non-null strings. Commas become dots so that
                    // SetControlProperty's invariant parsing reads "1,5" as 1.5. Maximum and
                    // Minimum are set before Value so the range is in place when the value
                    // arrives.
                    SetControlProperty(cNewControl, "Maximum", cMainProp.Value.Max.Replace(",","."));
                    SetControlProperty(cNewControl, "Minimum", cMainProp.Value.Min.Replace(",", "."));
                    SetControlProperty(cNewControl, "Value", cMainProp.Value.Value.Replace(",", "."));
                }
                else
                {
                    // SetControlProperty silently skips properties the control lacks, so Content,
                    // Text and IsChecked are simply tried on every other control type.
                    SetControlProperty(cNewControl, "Content", cMainProp.Description.GetText());
                    SetControlProperty(cNewControl, "Text", cMainProp.Value.Value);
                    if (cMainProp.Value.Value != null)
                    {
                        // "1" or "true" in any letter case gives "True"; any other non-null text
                        // gives "False", which SetControlProperty converts to the bool under
                        // IsChecked.
                        SetControlProperty(cNewControl, "IsChecked", cMainProp.Value.Value == "1" || cMainProp.Value.Value.ToLower() == "true" ? true.ToString() : false.ToString());
                    }
                    if (cNewControl is ComboBox)
                    {
                        new CComboBox((ComboBox)cNewControl, cMainProp, Resources, gdPropertyGrid);
                    }
                    else if(cNewControl is AutoCompleteBox)
                    {
                        // Auto-complete wrappers are kept so UpdateAutoCompleteBox_ItemList can
                        // refresh their items when signals or locals change.
                        CAutoCompleteBox cCombBox = new CAutoCompleteBox((AutoCompleteBox)cNewControl, cMainProp, Resources);
                        _lAutoComleteBoxes.Add(cCombBox);
                    }
                }                

                // The tooltip labels are filled on hover for every created control.
                cNewControl.MouseEnter += new MouseEventHandler(Event_Control_MouseEnter);

                // The write-back path depends on the type: TextBox binds two-way, CheckBox and the
                // edit boxes copy values in handlers, and FrameButton opens the
                // advanced-properties dialog.
                if (cNewControl is TextBox)
                {
                    CreateBinding_Textbox(cMainProp, cNewControl);                    
                }
                else if(cNewControl is CheckBox)
                {
                    ((CheckBox)cNewControl).Checked += new RoutedEventHandler(Event_Control_Checked);
                    ((CheckBox)cNewControl).Unchecked += new RoutedEventHandler(Event_Control_Checked);
                }
                else if(cNewControl is Int32EditBox)
                {
                    ((Int32EditBox)cNewControl).ValueChanged += Event_Control_ValueChanged;
                }
                else if(cNewControl is DoubleEditBox)
                {
                    ((DoubleEditBox)cNewControl).ValueChanged += Event_Control_ValueChanged;
                }
                else if (cNewControl is FrameButton)
                {
                    ((FrameButton)cNewControl).Click += Event_Control_Click;
                }

                // Controls are appended to the grid in the order of the property list.
                gdPropertyGrid.Children.Add(cNewControl);                
            }
        }

        /// <summary>
        /// Runs on each BehaviorChanged event and once from CreateControl. IsEnabled is the
        /// negation of IsDisable. Invisible controls are Hidden rather than Collapsed, so they keep
        /// their layout space and the other controls do not move.
        /// </summary>
        private void Event_PropertyBehaviorChanged(CProperty cProperty)
        {
            SetControlProperty(cProperty.Control, "IsEnabled", (!cProperty.VisualBehavior.IsDisable).ToString());
            if (cProperty.Control is ComboBox)
            {
                // For a ComboBox, hit testing is switched together with IsEnabled.
                SetControlProperty(cProperty.Control, "IsHitTestVisible", (!cProperty.VisualBehavior.IsDisable).ToString());
            }
            cProperty.Control.Visibility = cProperty.VisualBehavior.IsInvisible == true ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
        }

        private object ConvertNullable(object sValue, Type nullableType)
        {
            // Builds a Nullable<T> from the string through Convert.ChangeType on T; for example
            // "3" with int? gives 3. An empty or null string gives null.
            if (string.IsNullOrEmpty(sValue as string))
                return null;
            return Activator.CreateInstance(typeof(Nullable<>).MakeGenericType(nullableType.GetGenericArguments()), Convert.ChangeType(sValue, nullableType.GetGenericArguments()[0]));
        }

        private void SetControlProperty(Control cNewControl, string sPropname, string sValue)
        {
            // The property is looked up by name. A Nullable type is unwrapped to its argument, so
            // "True" reaches a bool? such as IsChecked as true.
            PropertyInfo pInfo = cNewControl.GetType().GetProperties().Where(x => x.Name == sPropname).FirstOrDefault();
            if (pInfo != null)
            {
                Type propType = pInfo.PropertyType;
                if (propType.IsGenericType && propType.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    propType = propType.GetGenericArguments()[0];
                }

                // Any failure is swallowed, for example a null value for a value-type property or
                // unparsable text, and the control keeps its current value.
                try
                {
                    pInfo.SetValue(cNewControl, Convert.ChangeType(sValue, propType, System.Globalization.CultureInfo.InvariantCulture), null);                    
                }
                catch(Exception)
                {
                    
                }
            }
        }

        private void Event_Control_MouseEnter(object sender, MouseEventArgs e)
        {
            var cControl = sender as Control;
            // The Tag was set to the owning CProperty in CreateControl.
            CProperty cProp = cControl.Tag as CProperty;

            lblTooltipHeader.Content = cProp.Description.GetText();
            lblTooltip.Text = cProp.Description.GetTooltip();
        }

        private void Event_Control_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox oCheckBox = (CheckBox)sender;
            CProperty cProp = (CProperty)oCheckBox.Tag;

            // IsChecked.ToString() gives "True" or "False", or an empty string when indeterminate.
            // CreateControl reads "true" case-insensitively, so the stored value round-trips.
            cProp.Value.Value = oCheckBox.IsChecked.ToString();
        }

        private void Event_Control_ValueChanged(object sender, EventArgs e)
        {
            string sValue = string.Empty;
            if (sender is Control)
            {
                var cControl = ((Control)sender);
                CProperty oProp = cControl.Tag as CProperty;

                if (sender is Int32EditBox)
                {
                    // ToString uses the current culture, so a double may be stored as "1,5";
                    // CreateControl turns commas into dots before invariant parsing on the next
                    // showing.
                    sValue = ((Int32EditBox)sender).Value.ToString();
                }
                else if(sender is DoubleEditBox)
                {
                    sValue = ((DoubleEditBox)sender).Value.ToString();
                }

                // A sender that is neither edit box writes an empty string.
                oProp.Value.Value = sValue;
            }
        }

        /// <summary>
        /// A FrameButton opens the properties that the selected element lists under a window,
        /// which this box does not show, in WindowAdvancedProperties; its OK writes them back.
        /// </summary>
        private void Event_Control_Click(object sender, RoutedEventArgs e)
        {
            Data.Protocol.Basic.IBaseElement itfElement = CDataManager.ProjectList.Current.SelectedElement;
            // The null-conditional leaves cWindowProp null when no element is selected; the first
            // property with a non-empty Window decides which properties are shown.
            CProperty cWindowProp = itfElement?.Properties.Find(x => !string.IsNullOrEmpty(x.Window));

            if (cWindowProp != null)
            {
                // The dialog is modal and owned by the window containing this box.
                WindowAdvancedProperties winAdvancedProperties = new WindowAdvancedProperties() { Owner = Window.GetWindow(this) };
                winAdvancedProperties.AdvancedProperties = new ViewModel.CAdvancedProperties() { Element = itfElement };
                winAdvancedProperties.AdvancedProperties.ShowFrameProperties(cWindowProp.Window);
                winAdvancedProperties.ShowDialog();
            }
        }

        /// <summary>
        /// Converts a string thickness(xx.xx.xx.xx, xx,xx,xx,xx) to a ThicknessObject
        /// </summary>
        /// <param name="sValue"></param>
        private Thickness StringToThickness(string sValue)
        {
            string[] split = sValue.Split(new Char[] { '.', ',' });
            Thickness ctnThickness = new Thickness();

            if (split.Length >= 1)
            {
                ctnThickness.Left = Convert.ToDouble(split[0]);
            }

            if (split.Length >= 2)
            {
                ctnThickness.Top = Convert.ToDouble(split[1]);
            }

            if (split.Length >= 3)
            {
                ctnThickness.Right = Convert.ToDouble(split[2]);
            }

            if (split.Length >= 4)
            {
                ctnThickness.Bottom = Convert.ToDouble(split[3]);
            }

            //Return-Value
            return ctnThickness;
        }

        private void CreateBinding_Textbox(CProperty cProperty, Control cNewControl)
        { 
            //Create Databinding
            Binding bText = new Binding();
            // The binding source is the property's value object with path "Value", so TextBox
            // edits write into cProperty.Value.Value on every keystroke.
            bText.Source = cProperty.Value;
            bText.Path = new PropertyPath("Value");
            bText.Mode = BindingMode.TwoWay;
            bText.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // With ValidatesOnDataErrors, errors reported by the source through IDataErrorInfo
            // mark the TextBox as invalid.
            bText.ValidatesOnDataErrors = true;

            BindingOperations.SetBinding(cNewControl, TextBox.TextProperty, bText);

            // The new style replaces any Style set earlier from the settings list; while
            // Validation.HasError is true, it shows the first error's content as the tooltip.
            cNewControl.Style = new Style()
            {
                TargetType = typeof(TextBox),
                Triggers = 
                {
                    new Trigger()
                    {
                        Property = Validation.HasErrorProperty,
                        Value = true, 
                        Setters = 
                        {
                            new Setter()
                            {
                                Property = ToolTipProperty, 
                                Value = new Binding("(Validation.Errors)[0].ErrorContent")
                                {
                                    RelativeSource = RelativeSource.Self
                                }
                            }
                        }
                    }
                }
            };
        }

        private void UpdateAutoCompleteBox_ItemList()
        {
            // Only boxes of the current showing are in the list, because ShowProperties clears it
            // on each rebuild.
            foreach (CAutoCompleteBox cAutoComboBox in _lAutoComleteBoxes)
            {
                cAutoComboBox.UpdateItemList();
            }
        }

        private void Current_LocalsUpdated(Data.Mapping.UpdateReason arg1, Data.Mapping.Objects.CSignal arg2)
        {
            // The update reason and signal are not used; any locals update refreshes every
            // auto-complete list.
            UpdateAutoCompleteBox_ItemList();
        }
    }
}
