namespace TelecontrolCore.Data.Mapping.Objects
{
    /// <summary>
    /// None is 0, so the default value means no direction.
    /// </summary>
    public enum ENUM_DataTypeDir
    {
        None = 0,
        I = 1,
        O = 2
    }
}
