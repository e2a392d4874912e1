/*
 * Contract for editing a catalogue of mapping modules. ShiftUp, ShiftDown and Delete take no
 * argument, so the element they act on comes from state the implementation keeps.
 */
using TelecontrolCore.Data.Mapping.Objects;

namespace TelecontrolCore.Data.Mapping.MappingCatalog
{
    public interface IMappingCatalog
    {
        void AddModule(IMappingItem iElement);
        void SetCurrentModule(CModule cModule);
        void ShiftUp();
        void ShiftDown();
        void Delete();
    }
}
