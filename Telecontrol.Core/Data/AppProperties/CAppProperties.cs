/*
 * Keeps the application's user settings (window geometry, language, preselected IO and timestamp
 * types, mapping view index and a list of device connections) in an XML file under the common
 * application data folder, and a separate layout file. The constructor calls Read at once, so each
 * property first takes its initializer value and is then overwritten by any matching element in
 * the stored file. Save rebuilds the whole file from the current values. Device passwords pass
 * through Encryption when saved and Decryption when read. Every file operation swallows
 * exceptions, so a missing or malformed file leaves the defaults in place.
 */
using System.Collections.Generic;
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Security.Cryptography;
using System.Threading;

namespace TelecontrolCore.Data.AppProperties
{
    /// <summary>
    /// Has no access modifier, so it is internal; code outside the assembly reaches it only through
    /// IAppProperties.
    /// </summary>
    class CAppProperties : IAppProperties
    {
        #region private
        /// <summary>
        /// Key XML used by Encryption; it must stay the matching pair of the private key below, or
        /// stored passwords can no longer be read back.
        /// </summary>
        private const string C_RSA_PUBLIC_KEY = "<RSAKeyValue><Modulus>59ZbK1dCEF81SxB4e0DUMwfyrjPuVNF22vMXa91eguhF3ANhZPpWcEbGradjjpoK2qkSxw/nH/v+krsHMGEPMDCWdkGiIA5/LqGWyAV4aHwENMTKiRkeIBiKgt6ye/f58qK/4xKuryi+SmIrhM7YQUDDrmrjYORg8GpBGTQ9oq8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        /// <summary>
        /// Key XML loaded by Decryption to reverse what Encryption produced with the public key
        /// above.
        /// </summary>
        private const string C_RSA_PRIVATE_KEY = "<RSAKeyValue><Modulus>59ZbK1dCEF81SxB4e0DUMwfyrjPuVNF22vMXa91eguhF3ANhZPpWcEbGradjjpoK2qkSxw/nH/v+krsHMGEPMDCWdkGiIA5/LqGWyAV4aHwENMTKiRkeIBiKgt6ye/f58qK/4xKuryi+SmIrhM7YQUDDrmrjYORg8GpBGTQ9oq8=</Modulus><Exponent>AQAB</Exponent><P>+ONe/pGW16a43IkTKeKh5gXjmVJLmJQPLngiK21BM8qNae/QlorCKfU6DTXf3KxmiqnkGvcFZy/3VRH5Zrc8Bw==</P><Q>7nZB4WqRfQBSsNEnznas8kfkAAP2Qt9OVbyDTx4H3aTBtUW7SpzyhiY1HJoXjmGQgOtZDd+Z/AH8qSL9lNuKGQ==</Q><DP>N2Cv5EiUnYsVGszNHMa2ay3oRFcRRvO6pQZJ5Au9ND7fVDDt4nEhXqCXuBTCqKEbd8LxZCaOZzU+/Qiwy2/9xQ==</DP><DQ>YCC18BvYqG5f5z15cYZvs399jvAJ7u08E93ZhSRTAWtwVxXUKYDZV3DBilUn19LGwOGe1bPkzC004C3l0YMqyQ==</DQ><InverseQ>g9cswxFIATQC7o8ZPGj4pCH9IjswK+rQ3uLsB8SNxMsol5YqslOznrJ8l+zEkRPBtZ/cLuK5bU3j1xCtwq3ktA==</InverseQ><D>sXV2Ic3QBuIp1ASOhKHSDCHYVBnyI8CWPvB2jB1Nu9x5pPh9c6LfyV+Tstb/MOeeyVNDyVXV77ifW8eHsDOLQD3VL+xn8yCxXeCenMVfeevDtvrdLa75Z6nNtAJ2stKfapxEp4uEq3LuDemswqSQ8o6UtyL8yp3MznESNJu1xdE=</D></RSAKeyValue>";

        private const string C_ENCRYPTION_KEY = "ENCRYPTION_KEY_PLACEHOLDER";

        /// <summary>
        /// Holds whatever XML string SaveLayout receives; ReadLayout returns it unchanged.
        /// </summary>
        private const string C_XML_FILENAME_LAYOUT = "WTCCLayout.ini";
        private const string C_XML_FILENAME = "WTCC.ini";
        /// <summary>
        /// Root element name that Save writes and Read looks for; a file whose root has another
        /// name is read as if empty.
        /// </summary>
        private const string C_XML_START_ELEMENT = "OBLERIOTelecontrolCore";

        /// <summary>
        /// Ends with a path separator because the file names are appended by plain string
        /// concatenation.
        /// </summary>
        private string _Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"OBLERIO Software\TelecontrolCore\");
        #endregion

        #region public Member
        /// <summary>
        /// Read only appends to this list and never clears it, so entries not in the file stay in
        /// the list.
        /// </summary>
        public List<CConnectionPara> ConnectionList { get; set; } = new List<CConnectionPara>();
        public string SelectedConnection { get; set; }
        public double WindowPos_Top { get; set; }
        public double WindowPos_Left { get; set; }
        /// <summary>
        /// Height and width keep these values when no stored file or element supplies them.
        /// </summary>
        public double WindowPos_Height { get; set; } = 900;
        public double WindowPos_Width { get; set; } = 1250;
        public bool WindowPos_Maximized { get; set; }
        /// <summary>
        /// Starts from the UI culture of the thread that builds the object, for example "de" under
        /// a German UI, until Read finds a stored tag.
        /// </summary>
        private string _CurrentLangTag = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
        public string CurrentLangTag
        {
            get => _CurrentLangTag;

            // Raises CurrentLanguageChanged on every assignment, even when the value is unchanged,
            // and passes null as the sender.
            set
            {
                _CurrentLangTag = value;
                this.CurrentLanguageChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// These initial values hold only when the element is absent: Read stores 0 for text that
        /// fails to parse, e.g. "abc" gives PreselectAIType 0, not 1.
        /// </summary>
        public int PreselectAOType { get; set; } = 1;
        public int PreselectAIType { get; set; } = 1;
        public int PreselectCntType { get; set; } = 1;
        public int Preselect60870TimestampMon { get; set; } = 0;
        public int Preselect60870TimestampCtl { get; set; } = 0;

        public int Preselect60870MeasureMon { get; set; } = 0;
        public int Preselect60870MeasureCtl { get; set; } = 0;
        public bool ShowOnlyVarnames { get; set; } = false;

        private int _MappingViewIx = 0;
        public int MappingViewIx
        {
            get => _MappingViewIx;
            // Raises MappingViewIxChanged with the new value on every set, including the one Read
            // makes from the file.
            set { _MappingViewIx = value; this.MappingViewIxChanged?.Invoke(value); }
        }

        public event EventHandler CurrentLanguageChanged;
        public event Action<string> AppNameChanged;
        public event Action<int> MappingViewIxChanged;

        /// <summary>
        /// Write-only; nothing is stored, the value is only forwarded to AppNameChanged
        /// subscribers.
        /// </summary>
        public string ApplicationName { set => AppNameChanged?.Invoke(value); }

        /// <summary>
        /// Neither Save nor Read touches this value, so it lasts only for the life of the object.
        /// </summary>
        public string ApplicationSavePath { get; set; }
        #endregion
        //--------------------------------------------------------------------
        #region public
        public CAppProperties()
        {
            // Runs during construction, before any caller can subscribe, so events raised by
            // setters inside Read reach no handlers here.
            this.Read();
        }
        /// <summary>
        /// Save Application Properties to xml file
        /// </summary>
        public void Save()
        {
            try
            {
                // PreserveWhitespace keeps the indentation the writer produces when the document
                // is saved again below.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.PreserveWhitespace = true;

                XmlWriterSettings xmlSettings = new XmlWriterSettings();
                xmlSettings.Encoding = Encoding.UTF8;
                xmlSettings.Indent = true;

                // The XML is built in memory first, so a failure anywhere before the final Save
                // leaves the existing file untouched.
                StringBuilder sb = new StringBuilder();
                XmlWriter xmlWrite = XmlWriter.Create(sb, xmlSettings);

                xmlWrite.WriteStartDocument();
                xmlWrite.WriteStartElement(CAppProperties.C_XML_START_ELEMENT);
                // Read ignores all three root attributes; they are written for information only.
                xmlWrite.WriteAttributeString("Version", CDataManager.C_PRG_VERSION);
                xmlWrite.WriteAttributeString("Guid", CDataManager.C_PRG_GUID);
                // Formatted with the current culture's date and time pattern.
                xmlWrite.WriteAttributeString("Generated", DateTime.Now.ToString());

                //Save the Window Pos
                xmlWrite.WriteElementString("WindowPos_Top", this.WindowPos_Top.ToString());
                xmlWrite.WriteElementString("WindowPos_Left", this.WindowPos_Left.ToString());
                xmlWrite.WriteElementString("WindowPos_Height", this.WindowPos_Height.ToString());
                xmlWrite.WriteElementString("WindowPos_Width", this.WindowPos_Width.ToString());

                //Save the maximized state
                xmlWrite.WriteElementString("WindowPos_Maximized", this.WindowPos_Maximized.ToString());

                //Save the CurrentLanguage
                xmlWrite.WriteElementString("CurrentLangTag", this.CurrentLangTag);

                //Save the SelectedConnection
                xmlWrite.WriteElementString("SelectedConnection", this.SelectedConnection);

                //Save last Selected Default-IO Types
                xmlWrite.WriteElementString("PreselectAIType", this.PreselectAIType.ToString());
                // Integers are written as plain digits, which Int32.TryParse in Read accepts.
                xmlWrite.WriteElementString("PreselectAOType", this.PreselectAOType.ToString());
                xmlWrite.WriteElementString("PreselectCntType", this.PreselectCntType.ToString());

                // Stored under the same element names Read switches on; renaming one side alone
                // drops the value on the next load.
                xmlWrite.WriteElementString("Preselect60870TimestampMon", this.Preselect60870TimestampMon.ToString());
                xmlWrite.WriteElementString("Preselect60870TimestampCtl", this.Preselect60870TimestampCtl.ToString());
                xmlWrite.WriteElementString("Preselect60870MeasureMon", this.Preselect60870MeasureMon.ToString());
                xmlWrite.WriteElementString("Preselect60870MeasureCtl", this.Preselect60870MeasureCtl.ToString());

                //Save ShowOnlyVarname state
                xmlWrite.WriteElementString("ShowOnlyVarnames", this.ShowOnlyVarnames.ToString());

                //Save the MappingViewIx
                xmlWrite.WriteElementString("MappingViewIx", this.MappingViewIx.ToString());

                //Write the Connection List
                xmlWrite.WriteStartElement("DeviceParameter");
                // Each connection becomes an attribute-only Device element; with an empty list an
                // empty DeviceParameter element is still written.
                foreach (CConnectionPara cConPara in ConnectionList)
                {
                    xmlWrite.WriteStartElement("Device");
                    xmlWrite.WriteAttributeString("IP", cConPara.IPAddress);
                    xmlWrite.WriteAttributeString("User", cConPara.User);
                    // Encryption throws on a null password or on text too long for the key and
                    // padding; the catch below then aborts the save and no file is written.
                    xmlWrite.WriteAttributeString("Password", Encryption(cConPara.Password));
                    xmlWrite.WriteEndElement();
                }
                xmlWrite.WriteEndElement();

                xmlWrite.WriteEndElement();
                // Close flushes the writer into the StringBuilder; it must come before LoadXml or
                // the text would be incomplete.
                xmlWrite.Close();

                //save Content
                xmlDoc.LoadXml(sb.ToString());

                // Creates the folder on the first save on a machine.
                if (!Directory.Exists(_Path))
                {
                    Directory.CreateDirectory(_Path);
                }
                // Overwrites any existing settings file completely.
                xmlDoc.Save(_Path + C_XML_FILENAME);

            }
            catch (Exception) { }

        }
        /// <summary>
        /// Read the Application Properties from xml
        /// </summary>
        public void Read()
        {
            try
            {
                int i;
                XmlDocument xmlDoc = new XmlDocument();
                // Throws when the file does not exist; the catch leaves every property at its
                // default.
                xmlDoc.Load(_Path + C_XML_FILENAME);

                // Walks the document's top-level nodes (declaration and root) and only enters the
                // one whose name matches the root element.
                foreach (XmlNode xNodeRoot in xmlDoc.ChildNodes)
                {
                    if (xNodeRoot.Name == C_XML_START_ELEMENT)
                    {
                        i = 0;
                        foreach (XmlNode xSubNode in xNodeRoot.ChildNodes)
                        {
                            i = 0;
                            // Element order does not matter, unknown names are skipped, and a
                            // repeated element overwrites the earlier value.
                            switch (xSubNode.Name)
                            {
                                case ("WindowPos_Top"):
                                    this.WindowPos_Top = Convert.ToDouble(xSubNode.InnerText);
                                    break;
                                case ("WindowPos_Left"):
                                    this.WindowPos_Left = Convert.ToDouble(xSubNode.InnerText);
                                    break;
                                case ("WindowPos_Height"):
                                    this.WindowPos_Height = Convert.ToDouble(xSubNode.InnerText);
                                    break;
                                case ("WindowPos_Width"):
                                    this.WindowPos_Width = Convert.ToDouble(xSubNode.InnerText);
                                    break;
                                case ("WindowPos_Maximized"):
                                    // Compared in lower case, so both "True", as bool.ToString
                                    // writes it, and "true" count; any other text means false.
                                    this.WindowPos_Maximized = xSubNode.InnerText.ToLower() == "true";
                                    break;
                                case ("CurrentLangTag"):
                                    // Goes through the setter, so CurrentLanguageChanged fires
                                    // here.
                                    this.CurrentLangTag = xSubNode.InnerText;
                                    break;
                                case ("ShowOnlyVarnames"):
                                    this.ShowOnlyVarnames = xSubNode.InnerText.ToLower() == "true";
                                    break;
                                case ("SelectedConnection"):
                                    // Taken as stored; nothing checks it against ConnectionList.
                                    this.SelectedConnection = xSubNode.InnerText;
                                    break;
                                case ("PreselectAIType"):
                                    // TryParse sets i to 0 on failure, so unparsable text stores 0
                                    // rather than keeping the previous value.
                                    Int32.TryParse(xSubNode.InnerText, out i);
                                    this.PreselectAIType = i;
                                    break;
                                case ("PreselectAOType"):
                                    Int32.TryParse(xSubNode.InnerText, out i);
                                    this.PreselectAOType = i;
                                    break;
                                case ("PreselectCntType"):
                                    Int32.TryParse(xSubNode.InnerText, out i);
                                    this.PreselectCntType = i;
                                    break;
                                case ("Preselect60870TimestampMon"):
                                    Int32.TryParse(xSubNode.InnerText, out i);
                                    this.Preselect60870TimestampMon = i;
                                    break;
                                case ("Preselect60870TimestampCtl"):
                                    Int32.TryParse(xSubNode.InnerText, out i);
                                    this.Preselect60870TimestampCtl = i;
                                    break;
                                case ("Preselect60870MeasureMon"):
                                    Int32.TryParse(xSubNode.InnerText, out i);
                                    this.Preselect60870MeasureMon = i;
                                    break;
                                case ("Preselect60870MeasureCtl"):
                                    Int32.TryParse(xSubNode.InnerText, out i);
                                    this.Preselect60870MeasureCtl = i;
                                    break;
                                case ("MappingViewIx"):
                                    Int32.TryParse(xSubNode.InnerText, out i);
                                    this.MappingViewIx = i;
                                    break;
                                case ("DeviceParameter"):
                                    // Only child elements named Device are used; other nodes
                                    // inside DeviceParameter are ignored.
                                    foreach (XmlNode xDevPara in xSubNode.ChildNodes)
                                    {
                                        if (xDevPara.Name == "Device")
                                        {
                                            CConnectionPara cConPara = new CConnectionPara();
                                            // A missing attribute leaves that member null.
                                            foreach (XmlAttribute xAttr in xDevPara.Attributes)
                                            {
                                                if (xAttr.Name == "IP")
                                                {
                                                    cConPara.IPAddress = xAttr.InnerText;
                                                }
                                                else if (xAttr.Name == "User")
                                                {
                                                    cConPara.User = xAttr.InnerText;
                                                }
                                                else if (xAttr.Name == "Password")
                                                {
                                                    // Decryption throws on text that is not Base64 or
                                                    // was not encrypted with the matching key, ending
                                                    // Read and skipping every later device and element.
                                                    cConPara.Password = Decryption(xAttr.InnerText);
                                                }
                                            }
                                            // IP and User together identify a connection; when one
                                            // already exists, the entry in the list wins over the
                                            // one from the file.
                                            if (!ConnectionList.Exists(x => x.IPAddress == cConPara.IPAddress && x.User == cConPara.User))
                                            {
                                                ConnectionList.Add(cConPara);
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// The string must be well-formed XML, otherwise LoadXml throws and nothing is written.
        /// </summary>
        public void SaveLayout(string sXMLLayout)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument
                {
                    PreserveWhitespace = true
                };
                xmlDoc.LoadXml(sXMLLayout);
                //save Content
                if (!Directory.Exists(_Path))
                {
                    Directory.CreateDirectory(_Path);
                }
                xmlDoc.Save(_Path + C_XML_FILENAME_LAYOUT);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Returns the stored layout markup, or an empty string when the file is missing or cannot
        /// be parsed.
        /// </summary>
        public string ReadLayout()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(_Path + C_XML_FILENAME_LAYOUT);
                return xmlDoc.InnerXml;
            }
            catch (Exception) { }
            return string.Empty;
        }


        /// <summary>
        /// The 1024-bit key made by the constructor is replaced at once by the embedded public key;
        /// the true flag selects OAEP padding, so the same password encrypts to different Base64
        /// text on each call.
        /// </summary>
        public static string Encryption(string sText)
        {

            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024);

            // Throws ArgumentNullException when sText is null, before any key is loaded.
            byte[] Originaldata = Encoding.UTF8.GetBytes(sText);

            try
            {
                rsa.FromXmlString(C_RSA_PUBLIC_KEY);
                return Convert.ToBase64String(rsa.Encrypt(Originaldata, true));
            }
            finally
            {
                // Runs on both return and exception, so the key is never kept in the machine's key
                // container.
                rsa.PersistKeyInCsp = false;
            }



        }
        /// <summary>
        /// Must use OAEP padding, as Encryption does, or the data will not decrypt; errors are
        /// thrown to the caller.
        /// </summary>
        public static string Decryption(string sText)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024);

            try
            {
                rsa.FromXmlString(C_RSA_PRIVATE_KEY);
                byte[] encryptedData = Convert.FromBase64String(sText);
                byte[] decryptedData = rsa.Decrypt(encryptedData, true);
                return Encoding.UTF8.GetString(decryptedData);
            }
            finally
            {
                rsa.PersistKeyInCsp = false;
            }

        }
        #endregion

    }

    #region CConnectionPara
    /// <summary>
    /// Holds one device connection; the password stays in plain text in memory and is encrypted
    /// only when Save writes it.
    /// </summary>
    public class CConnectionPara
    {
        public string IPAddress { get; set; }
        public string User { get; set; }
        public string Password { get; set; }

        public CConnectionPara() { }
        public CConnectionPara(string sIPAddress, string sUser, string sPassword)
        {
            this.IPAddress = sIPAddress;
            this.User = sUser;
            this.Password = sPassword;
        }

        /// <summary>
        /// Anything that shows the object through ToString displays only its IP address.
        /// </summary>
        public override string ToString() => this.IPAddress;
    }
    #endregion
}
