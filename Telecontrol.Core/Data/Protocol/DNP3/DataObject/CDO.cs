using System.ComponentModel;
using System.Windows.Controls;

using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Mapping.Objects;
using TelecontrolCore.Data.PropertyModel;

namespace TelecontrolCore.Data.Protocol.DNP3.DataObject
{
}
