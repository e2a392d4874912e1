using System.ComponentModel;


using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Mapping.Objects;
using TelecontrolCore.Data.PropertyModel;

namespace TelecontrolCore.Data.Protocol.IEC60870.DataObject
{
}
