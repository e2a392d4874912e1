/*
 * Plain holder for one network port's state, address and type text.
 */
namespace TelecontrolCore.Data.SSH
{
    public class CNetworkAdaperInfo
    {
        public string IP { get; set; }
        public string Type { get; set; }
        public string Enabled { get; set; }

    }
}
