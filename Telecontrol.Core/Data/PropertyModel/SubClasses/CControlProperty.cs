/*
 * Holds a name and value string pair. Clone returns a new instance carrying the same two strings.
 */
namespace TelecontrolCore.Data.PropertyModel.SubClasses
{
    public class CControlProperty
    {
        public   string Name { get; set; }
        public   string Value { get; set; }

        public   CControlProperty(string sName, string sValue)
        {
            Name = sName;
            Value = sValue;
        }

        public   CControlProperty()
        {
            
        }
        public object Clone()
        {
            return new CControlProperty(Name, Value);
        }
    }
}
