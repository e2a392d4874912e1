/*
 * Models one I/O mapping signal whose editable settings live in a CProperty list chosen by its
 * signal type. Setting SignalType loads that list from CPropertyModel and wires each entry to
 * Event_PropertyChangedEvent. That handler updates dependent visibility and disable flags, raises
 * the static variable-name event for preprocessing changes, and recomputes the analog scaling
 * offset and factor. The scaling results are written back into the same property list, and a
 * failed calculation sets a flag that HaveError reports. The displayed Text follows the app-wide
 * mapping view index and is rebuilt whenever Name is set or the index changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data.PropertyModel.SubClasses;
using Oblerio.DRAVABEX.Shared.Controls;

namespace TelecontrolCore.Data.Mapping.Objects
{
    public class CSignal : IMappingItem, IPropertyListEvent, ICloneable
    {
        #region General

        private ENUM_SignalType _SignalType;
        private Guid _ID, _PreProcessID;
        private string _Variable, _Text;
        /// <summary>
        /// Set by the last AI or AO scaling run when parsing fails, a result is infinite or NaN, or
        /// a raw range mixes a negative limit with one above 32767; HaveError returns true while it
        /// is set.
        /// </summary>
        private bool _xScalingError = false;
        private string _Name;

        /// <summary>
        /// Raised by Select with the signal's whole property list.
        /// </summary>
        public event Action<List<CProperty>> ShowProperties;

        /// <summary>
        /// Static, so one subscription hears from every signal; raised when Variable actually
        /// changes, and when a preprocessing name or choice property changes while preprocessing is
        /// active.
        /// </summary>
        public static event Action SignalVariableNameChanged;


        public event Action SignalTextChanged;
        public event Action SignalNameChanged;

        #endregion

        #region General

        public Guid IDParent { get; set; }

        /// <summary>
        /// Assigns a new Guid on first read if none was set; Clone does not copy it, so a clone
        /// gets its own.
        /// </summary>
        public Guid ID
        {
            get
            {
                if (_ID == Guid.Empty) _ID = Guid.NewGuid();
                return _ID;
            }
            set { _ID = value; }
        }

        public Guid DeviceID { get; set; }
        public IMappingItem Parent { get; set; }
        /// <summary>
        /// DIDO shares the DI icon; None and unknown types give an empty string.
        /// </summary>
        public string Image
        {
            get
            {
                switch (SignalType)
                {
                    case ENUM_SignalType.None: return string.Empty;
                    case ENUM_SignalType.DIDO: return "IOModuleBI16.png";
                    case ENUM_SignalType.DI: return "IOModuleBI16.png";
                    case ENUM_SignalType.DO: return "IOModuleBO16.png";
                    case ENUM_SignalType.AI: return "IOModuleAI16.png";
                    case ENUM_SignalType.AO: return "IOModuleAO16.png";
                    case ENUM_SignalType.Local: return "IOModuleLocal.png";
                    case ENUM_SignalType.Special: return "Tree_ClampSpecial.png";


                    default: return string.Empty;
                }
            }
        }
        public List<IMappingItem> Subnodes { get; set; } = new List<IMappingItem>();
        public List<CProperty> Properties { get; set; } = new List<CProperty>();

        #endregion

        #region - Properties -

        /// <summary>
        /// Uses the first property with any of the four choice names; any value other than "0",
        /// including an empty one, counts as active, and no such property means inactive.
        /// </summary>
        public bool IsPreProcessActive
        {
            get
            {
                var PreProcessProp = Properties.Find(x => x.Name == "SignalPreprocess_DIChoice" || x.Name == "SignalPreprocess_DOChoice" || x.Name == "SignalPreprocess_AIChoice" || x.Name == "SignalPreprocess_AOChoice");
                if (PreProcessProp != null)
                {
                    return PreProcessProp.Value.Value != "0";
                }
                return false;
            }
        }
        /// <summary>
        /// A missing or empty choice gives 0; a non-numeric value makes Convert.ToInt32 throw.
        /// </summary>
        public int PreProcessValue
        {
            get
            {
                var PreProcessProp = Properties.Find(x => x.Name == "SignalPreprocess_DIChoice" || x.Name == "SignalPreprocess_DOChoice" || x.Name == "SignalPreprocess_AIChoice" || x.Name == "SignalPreprocess_AOChoice");
                if (PreProcessProp != null && !string.IsNullOrEmpty(PreProcessProp.Value.Value))
                {
                    return Convert.ToInt32(PreProcessProp.Value.Value);
                }
                return 0;
            }
        }
        /// <summary>
        /// AI/AO choices are checked first: "1" gives DINT, "2" REAL, "3" INT, anything else None.
        /// Only without a non-empty AI/AO choice does a non-"0" DI/DO choice give BOOL.
        /// </summary>
        public ENUM_DataType DataTypePreProcess
        {
            get
            {
                var PreProcessProp = Properties.Find(x => x.Name == "SignalPreprocess_AIChoice" || x.Name == "SignalPreprocess_AOChoice");
                if (PreProcessProp != null && !string.IsNullOrEmpty(PreProcessProp.Value.Value))
                {
                    if (PreProcessProp.Value.Value == "1") return ENUM_DataType.DINT;
                    if (PreProcessProp.Value.Value == "2") return ENUM_DataType.REAL;
                    if (PreProcessProp.Value.Value == "3") return ENUM_DataType.INT;
                    return ENUM_DataType.None;
                    

                }
                PreProcessProp = Properties.Find(x => x.Name == "SignalPreprocess_DIChoice" || x.Name == "SignalPreprocess_DOChoice");
                if (PreProcessProp != null && !string.IsNullOrEmpty(PreProcessProp.Value.Value))
                {
                    if(PreProcessProp.Value.Value != "0") return ENUM_DataType.BOOL;

                    return ENUM_DataType.None;
                }
                return ENUM_DataType.None;
            }
        }

        public string Description { get; set; }

        /// <summary>
        /// Errors on invisible properties are ignored.
        /// </summary>
        public bool HaveError
        {
            get
            {
                if (_xScalingError) return true;
                return Properties.FindAll(y => !y.VisualBehavior.IsInvisible)
                    .Exists(x => !string.IsNullOrEmpty(x.Value.Error));
            }
        }

        public CLinkedObject LinkedObject { get; private set; }

        #endregion

        #region - Name -

        /// <summary>
        /// Raises SignalTextChanged on every assignment, even an unchanged value.
        /// </summary>
        public string Text
        {
            get { return _Text; }
            set
            {
                _Text = value;

                SignalTextChanged?.Invoke();
            }
        }



        public string PreProcessVariable
        {
            get
            {
                if (Properties.Exists(x => x.Name == "SignalPreprocess_Varname"))
                {
                    return Properties.Find(x => x.Name == "SignalPreprocess_Varname").Value.Value;
                }
                return string.Empty;
            }
        }

        #endregion

        #region - Serialize -

        /// <summary>
        /// Text is rebuilt for the current view index before SignalNameChanged fires, so listeners
        /// see the new Text.
        /// </summary>
        [PropertySave]
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;

                Event_MappingViewIxChanged(CDataManager.AppProperties.MappingViewIx);
                SignalNameChanged?.Invoke();

            }
        }

        [PropertySave]
        public string Address { get; set; }

        /// <summary>
        /// Replaces the whole property list with the model's list for the new type and subscribes
        /// each entry; if the model returns null the old list stays. Each property is then run
        /// through CheckPropertyForInvisible so dependent flags match the loaded values.
        /// </summary>
        [PropertySave]
        public ENUM_SignalType SignalType
        {
            get { return _SignalType; }
            set
            {
                _SignalType = value;
                var DeviceProperties = CPropertyModel.GetMyProperties(GetType(), CPropertyModel.Protocol.None, _SignalType.ToString());
                if (DeviceProperties != null)
                {
                    Properties = DeviceProperties.Properties;
                    foreach (var Property in Properties)
                    {
                        Property.PropertyChanged += Event_PropertyChangedEvent;
                        CheckPropertyForInvisible(Property);
                        
                    }
                }
            }
        }

        /// <summary>
        /// The static event fires only when the value really changes.
        /// </summary>
        [PropertySave]
        public string Variable
        {
            get { return _Variable; }
            set
            {
                var sLastVarName = _Variable;
                _Variable = value;
                if (sLastVarName != value) SignalVariableNameChanged?.Invoke();
            }
        }

        [PropertySave]
        public bool IsGVLVariable { get; set; }

        /// <summary>
        /// Created on first read like ID, but Clone copies it, so a clone shares its source's
        /// preprocessing ID.
        /// </summary>
        [PropertySave]
        public Guid PreProcessID
        {
            get
            {
                if (_PreProcessID == Guid.Empty) _PreProcessID = Guid.NewGuid();
                return _PreProcessID;
            }
            set { _PreProcessID = value; }
        }

        [PropertySave]
        public ENUM_DataType DataType { get; set; } = ENUM_DataType.None;

        [PropertySave]
        public ENUM_DataTypeDir DataTypeDir { get; set; }


        #endregion

        #region - Functions -

        /// <summary>
        /// Subscribing here makes Text follow every later change of the app-wide view index.
        /// </summary>
        public CSignal()
        {
            LinkedObject = new CLinkedObject(this);
            CDataManager.AppProperties.MappingViewIxChanged += Event_MappingViewIxChanged;
        }

        public void Select()
        {
            ShowProperties?.Invoke(Properties);
        }


        /// <summary>
        /// For each property whose invisible or disable conditions name cRaiseProperty, the flag is
        /// first cleared, then set if the raiser's value equals any string in the first matching
        /// condition entry. For example, a condition naming SignalPreprocess_AIChoice with list
        /// ["0"] hides its property while that choice is "0" and shows it again otherwise.
        /// </summary>
        public void CheckPropertyForInvisible(CProperty cRaiseProperty)
        {
            foreach (var Property in Properties.FindAll(x => x.VisualBehavior.InvisibleCondition.Exists(y => y.ObjectName == cRaiseProperty.Name)))
            {
                var PropCon = Property.VisualBehavior.InvisibleCondition.Find(y => y.ObjectName == cRaiseProperty.Name);

                Property.VisualBehavior.IsInvisible = false;
                
                foreach (var propStr in PropCon.Condition)
                {
                    if(propStr == cRaiseProperty.Value.Value)
                    {
                        Property.VisualBehavior.IsInvisible = true;
                        break;
                    }
                   
                }
            }

            foreach (var Property in Properties.FindAll(x => x.VisualBehavior.DisableCondition.Exists(y => y.ObjectName == cRaiseProperty.Name)))
            {
                var PropCon = Property.VisualBehavior.DisableCondition.Find(y => y.ObjectName == cRaiseProperty.Name);

                Property.VisualBehavior.IsDisable = false;

                foreach (var propStr in PropCon.Condition)
                {
                    if (propStr == cRaiseProperty.Value.Value)
                    {
                        Property.VisualBehavior.IsDisable = true;
                        break;
                    }

                }
            }
        }

        /// <summary>
        /// Index 0 shows Name; index 1 shows a position label from the parent module; other
        /// indexes, Local signals or a null Parent leave Text unchanged.
        /// </summary>
        private void Event_MappingViewIxChanged(int iIx)
        {
            if (iIx == 0) Text = Name;
            else if (iIx == 1 && Parent != null && SignalType != ENUM_SignalType.Local)
            {
                // Only modules of the parent's signal type are counted, so the number is the
                // parent's 1-based position among them.
                List<IMappingItem> Modules = CDataManager.MappingList.Current.GetAllModules().FindAll(x => x.SignalType == Parent.SignalType).Cast<IMappingItem>().ToList();
                // For example, the third subnode of the second AI module gives "AI2 Ch.3"; an
                // entry not found by IndexOf shows as 0.
                Text = Parent.SignalType.ToString() + (Modules.IndexOf(Parent) + 1).ToString() + " Ch." + (Parent.Subnodes.IndexOf(this) + 1).ToString();
            }
        }

        /// <summary>
        /// Order matters: notify about variable-name changes, update dependent visibility, then
        /// recompute scaling.
        /// </summary>
        private void Event_PropertyChangedEvent(CProperty cProperty, string sNewValue, string sLastValue)
        {
            if (cProperty.Name == "SignalPreprocess_Varname" || cProperty.Name == "SignalPreprocess_AIChoice" || cProperty.Name == "SignalPreprocess_AOChoice" || cProperty.Name == "SignalPreprocess_DIChoice" || cProperty.Name == "SignalPreprocess_DOChoice")
            {
                // Setting the choice back to "0" raises nothing, since the check reads the new
                // value.
                if (IsPreProcessActive) SignalVariableNameChanged?.Invoke();
            }

            // Visibility is updated before scaling so GetProcessValue reads whichever typed
            // process limit is now visible.
            CheckPropertyForInvisible(cProperty);

            // StartsWith covers the type-suffixed process limit names; any raw limit, process
            // limit or choice change recomputes offset and factor.
            if (cProperty.Name.StartsWith("SignalPreprocess_AIScalingProcess_Min") || cProperty.Name.StartsWith("SignalPreprocess_AIScalingProcess_Max") || cProperty.Name == "SignalPreprocess_AIScalingRaw_Min" || cProperty.Name == "SignalPreprocess_AIScalingRaw_Max" || cProperty.Name == "SignalPreprocess_AIChoice")
            {
                Calculate_OffsetFactorAI();
            } else if (cProperty.Name.StartsWith("SignalPreprocess_AOScalingProcess_Min") || cProperty.Name.StartsWith("SignalPreprocess_AOScalingProcess_Max") || cProperty.Name == "SignalPreprocess_AOScalingRaw_Min" || cProperty.Name == "SignalPreprocess_AOScalingRaw_Max" || cProperty.Name == "SignalPreprocess_AOChoice")
            {
                Calculate_OffsetFactorAO();
            }
        }

        /// <summary>
        /// First property with that name, or an empty string when none exists.
        /// </summary>
        public string GetPropertyValue(string sPropertyName)
        {
           var PropertyProp = Properties.Find(x => x.Name == sPropertyName);
            if(PropertyProp != null)
            {
                return PropertyProp.Value.Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Solves the linear map between raw and process ranges, storing the inverse slope as
        /// factor and a rounded offset so raw × factor + offset reproduces the process limits.
        /// Example: raw 0..27648, process 20..100 gives slope 27648/80 = 345.6, offset (100×345.6 −
        /// 27648)/345.6 = 20 and factor 1/345.6 ≈ 0.002894; then 27648 × factor + 20 = 100.
        /// </summary>
        private void Calculate_OffsetFactorAI()
        {
            _xScalingError = false;

            try
            {
                // With choice "0" nothing is calculated and the error flag stays cleared.
                if (GetPropertyValue("SignalPreprocess_AIChoice") != "0")
                {
                    // y= (y1 - y0) / (x1 - x0) * (x − x0) + y0
                    float yoff = Convert.ToSingle(GetPropertyValue("SignalPreprocess_ScalingOffset").Replace(",", "."), new CultureInfo("en"));
                    // Commas become dots and are parsed under an English culture, so "2,5" and
                    // "2.5" both read as 2.5; "1,234.5" or a missing property's empty string fail
                    // and land in the catch.
                    float yfak = Convert.ToSingle(GetPropertyValue("SignalPreprocess_ScalingFactor").Replace(",", "."), new CultureInfo("en"));

                    // x1 is the raw minimum and x0 the raw maximum; y1 and y0 are the process
                    // minimum and maximum.
                    float x1 = Convert.ToSingle(GetPropertyValue("SignalPreprocess_AIScalingRaw_Min").Replace(",", "."), new CultureInfo("en"));
                    float x0 = Convert.ToSingle(GetPropertyValue("SignalPreprocess_AIScalingRaw_Max").Replace(",", "."), new CultureInfo("en"));
                    float y1 = 0;
                    float y0 = 0;

                    // A process limit with no visible typed variant is read as 1.
                    y1 = GetProcessValue("SignalPreprocess_AIScalingProcess_Min");
                    y0 = GetProcessValue("SignalPreprocess_AIScalingProcess_Max");

                    // Raw units per process unit; equal process limits give infinity, or NaN if
                    // the raw limits are equal too.
                    yfak = (x0 - x1) / (y0 - y1);
                    yoff = y1;

                    // A zero slope comes from equal raw limits; the offset stays the process
                    // minimum and the inversion below makes the factor infinite, which the check
                    // reports.
                    if (yfak != 0.0f)
                    {
                        yoff = ((y0 * yfak) - x0) / (yfak);
                    }
                    else
                    {
                        yfak = 0f;
                    }
                    // Default midpoint rounding goes to even, so 2.5 becomes 2.
                    yoff = Convert.ToSingle(Math.Round(yoff, 0));
                    yfak = 1.0f / yfak;

                    // Error cases show a message and set the flag without writing back, so the
                    // previous offset and factor remain. Equal process limits reach the NaN
                    // branch: slope infinite, its inverse 0, offset NaN.
                    if (float.IsInfinity(yfak) || float.IsInfinity(yoff))
                    {
                        MessageBox.Show(CLanguageModel.GetText("msgValueInfinity", yfak.ToString(), "", "", ""), CLanguageModel.GetText("msgError", "", "", "", ""), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        _xScalingError = true;
                    }
                    else if (float.IsNaN(yfak) || float.IsNaN(yoff))
                    {
                        MessageBox.Show(CLanguageModel.GetText("msgValueNAN",yfak.ToString(), "", "", ""), CLanguageModel.GetText("msgError", "", "", "", ""), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        _xScalingError = true;
                    }
                    else
                    {
                        // Written back with dots because the current culture's ToString may use a
                        // comma; neither name triggers recalculation in
                        // Event_PropertyChangedEvent.
                        SetPropertyValue("SignalPreprocess_ScalingOffset", yoff.ToString().Replace(",", "."));
                        SetPropertyValue("SignalPreprocess_ScalingFactor", yfak.ToString().Replace(",", "."));
                    }

                    // A range such as -1..40000 also sets the error flag, without a message.
                    if (x1<0 || x0<0)
                    {
                        if (!_xScalingError) _xScalingError = (x1 < 0 && x0 > 32767) || (x0 < 0 && x1 > 32767);
                    }

                }
            }
            catch (Exception)
            {
             
                // Parsing failures end here and mark the signal in error.
                MessageBox.Show(CLanguageModel.GetText("msgValueInvalid", "", "", "", ""), CLanguageModel.GetText("msgError", "", "", "", ""), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                _xScalingError = true;

            }
        }
        /// <summary>
        /// Same slope as the AI case, but the factor stays raw per process unit and the offset is
        /// negated, so (process + offset) × factor reproduces the raw limits. Example: raw
        /// 0..27648, process 20..100 gives factor 345.6 and offset 27648/345.6 − 100 = −20; then
        /// (100 − 20) × 345.6 = 27648.
        /// </summary>
        private void Calculate_OffsetFactorAO()
        {
            _xScalingError = false;

            try
            {
                if (GetPropertyValue("SignalPreprocess_AOChoice") != "0")
                {
                    // y= (y1 - y0) / (x1 - x0) * (x − x0) + y0
                    float yoff = Convert.ToSingle(GetPropertyValue("SignalPreprocess_ScalingOffset").Replace(",", "."), new CultureInfo("en"));
                    float yfak = Convert.ToSingle(GetPropertyValue("SignalPreprocess_ScalingFactor").Replace(",", "."), new CultureInfo("en"));

                    float x1 = Convert.ToSingle(GetPropertyValue("SignalPreprocess_AOScalingRaw_Min").Replace(",", "."), new CultureInfo("en"));
                    float x0 = Convert.ToSingle(GetPropertyValue("SignalPreprocess_AOScalingRaw_Max").Replace(",", "."), new CultureInfo("en")); //RAW Max
                    float y1 = 0;
                    float y0 = 0;
                    y1 = GetProcessValue("SignalPreprocess_AOScalingProcess_Min");
                    y0 = GetProcessValue("SignalPreprocess_AOScalingProcess_Max");

                    yfak = (x0 - x1) / (y0 - y1);
                    yoff = y1;

                    if (yfak != 0.0f)
                    {
                        // Equals x0 / slope − y0, the shift that maps the process maximum onto the
                        // raw maximum.
                        yoff = ((y0 * yfak) - x0) / (yfak) * -1.0f;
                    }
                    else
                    {
                        yfak = 0f;
                    }
                    // There is no inversion here, so equal raw limits leave the factor at 0 rather
                    // than infinity.
                    yoff = Convert.ToSingle(Math.Round(yoff, 0));

                    // Equal process limits again give a NaN offset, and the previous values stay.
                    if (float.IsInfinity(yfak) || float.IsInfinity(yoff))
                    {
                        MessageBox.Show(CLanguageModel.GetText("msgValueInfinity", yfak.ToString(), "", "", ""), CLanguageModel.GetText("msgError", "", "", "", ""), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        _xScalingError = true;
                    }
                    else if (float.IsNaN(yfak) || float.IsNaN(yoff))
                    {
                        MessageBox.Show(CLanguageModel.GetText("msgValueNAN", yfak.ToString(), "", "", ""), CLanguageModel.GetText("msgError", "", "", "", ""), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        _xScalingError = true;
                    }
                    else
                    {
                        SetPropertyValue("SignalPreprocess_ScalingOffset", yoff.ToString().Replace(",", "."));
                        SetPropertyValue("SignalPreprocess_ScalingFactor", yfak.ToString().Replace(",", "."));
                    }

                    if (x1 < 0 || x0 < 0)
                    {
                        if (!_xScalingError) _xScalingError = (x1 < 0 && x0 > 32767) || (x0 < 0 && x1 > 32767);
                    }

                }
            }
            catch (Exception)
            {

                MessageBox.Show(CLanguageModel.GetText("msgValueInvalid", "", "", "", ""), CLanguageModel.GetText("msgError", "", "", "", ""), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                _xScalingError = true;

            }
        }
        public bool IsDataTypeDir(string sDir)
        {
            switch (DataTypeDir)
            {
                case ENUM_DataTypeDir.I: return sDir.ToLower().Contains("i");
                case ENUM_DataTypeDir.O: return sDir.ToLower().Contains("o");
            }
            return false;
        }

        /// <summary>
        /// INT/WORD, BYTE/SINT and DWORD/DINT count as matching pairs, compared without case, so
        /// "Word" matches an INT signal; unknown names return false and a null sType throws.
        /// </summary>
        public bool IsDataType(string sType)
        {
           if(sType.ToLower() == "int" || sType.ToLower() == "word")
            {
                return DataType == ENUM_DataType.INT || DataType == ENUM_DataType.WORD;
            }
            else if (sType.ToLower() == "byte" || sType.ToLower() == "sint")
            {
                return DataType == ENUM_DataType.BYTE || DataType == ENUM_DataType.SINT;
            }
            else if (sType.ToLower() == "dword" || sType.ToLower() == "dint")
            {
                return DataType == ENUM_DataType.DWORD || DataType == ENUM_DataType.DINT;
            }
            else if (sType.ToLower() == "real")
            {
                return DataType == ENUM_DataType.REAL;
            }
            else if (sType.ToLower() == "bool")
            {
                return DataType == ENUM_DataType.BOOL;
            }
            return false;
        }

        /// <summary>
        /// Same matching against DataTypePreProcess, which only yields DINT, REAL, INT, BOOL or
        /// None.
        /// </summary>
        public bool IsPreProcessDataType(string sType)
        {
            if (sType.ToLower() == "int" || sType.ToLower() == "word")
            {
                return DataTypePreProcess == ENUM_DataType.INT || DataTypePreProcess == ENUM_DataType.WORD;
            }
            else if (sType.ToLower() == "byte" || sType.ToLower() == "sint")
            {
                return DataTypePreProcess == ENUM_DataType.BYTE || DataTypePreProcess == ENUM_DataType.SINT;
            }
            else if (sType.ToLower() == "dword" || sType.ToLower() == "dint")
            {
                return DataTypePreProcess == ENUM_DataType.DWORD || DataTypePreProcess == ENUM_DataType.DINT;
            }
            else if (sType.ToLower() == "real")
            {
                return DataTypePreProcess == ENUM_DataType.REAL;
            }
            else if (sType.ToLower() == "bool")
            {
                return DataTypePreProcess == ENUM_DataType.BOOL;
            }
            return false;
        }

        private void SetPropertyValue(string sPropertyName, string sValue)
        {
            var PropertyProp = Properties.Find(x => x.Name == sPropertyName);
            if (PropertyProp != null)
            {
                PropertyProp.Value.Value = sValue;
            }
        }

        /// <summary>
        /// Tries the _INT, _DINT and _REAL variants in that order and parses the first visible one;
        /// returns 1 when none is visible.
        /// </summary>
        private float GetProcessValue(string sPropertyName) 
        {
            CProperty pProp = null;
            pProp = Properties.Find(x => x.Name == sPropertyName + "_INT" && !x.VisualBehavior.IsInvisible);
            if (pProp != null)
            {
                return Convert.ToSingle(pProp.Value.Value.Replace(",", "."), new CultureInfo("en"));
            }

            pProp = Properties.Find(x => x.Name == sPropertyName + "_DINT" && !x.VisualBehavior.IsInvisible);
            if (pProp != null)
            {
                return Convert.ToSingle(pProp.Value.Value.Replace(",", "."), new CultureInfo("en"));
            }

            pProp = Properties.Find(x => x.Name == sPropertyName + "_REAL" && !x.VisualBehavior.IsInvisible);
            if (pProp != null)
            {
                return Convert.ToSingle(pProp.Value.Value.Replace(",", "."), new CultureInfo("en"));
            }
            return 1.0F;
        }


        /// <summary>
        /// Local signals show only their variable; others show Text plus " {Variable}" when set,
        /// e.g. "AI1 Ch.2 {Level}".
        /// </summary>
        public override string ToString()
        {
            if (SignalType == ENUM_SignalType.Local)
            {
                return Variable;
            }

            if (string.IsNullOrEmpty(Variable))
            {
                return Text;
            }
            return Text + " {" + Variable + "}";
        }

        /// <summary>
        /// Copies the saved fields and clones each property, but not ID, IDParent, DeviceID,
        /// Parent, Description or Subnodes; Text comes from Name only under view index 0, since
        /// Parent is still unset.
        /// </summary>
        public object Clone()
        {
            var nSignal = new CSignal();

            nSignal.Name = Name;
            nSignal.Address = Address;
            // Loads and wires a fresh model property list, which the loop below replaces with
            // copies of this signal's values.
            nSignal.SignalType = SignalType;
            nSignal.Variable = Variable;
            nSignal.IsGVLVariable = IsGVLVariable;
            nSignal.PreProcessID = PreProcessID;
            nSignal.DataType = DataType;
            nSignal.DataTypeDir = DataTypeDir;

            nSignal.Properties.Clear();
            foreach(var Property in Properties)
            {
                var nProp = Property.Clone() as CProperty;
                nSignal.Properties.Add(nProp);
                // Wiring each copy to the new signal's handler makes later edits on the clone
                // update the clone's own visibility and scaling.
                nProp.PropertyChanged += nSignal.Event_PropertyChangedEvent;
            }

            return nSignal;
        }


        #endregion
    }
}
