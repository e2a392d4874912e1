/*
 * Backs the application's ribbon. It exposes commands that create, open, save, check, sort, upload
 * and download the current project held by CDataManager, and it mirrors application settings such
 * as language, mapping view and the display of variable names. The per-protocol "preselect"
 * choices are restored from AppProperties at construction and written back on every change. Each
 * change also swaps the matching ribbon icon. When AddObject creates an element, those
 * preselections are stamped onto it, and IEC 60870 objects and ASDU layers get the next free
 * address. Switching protocol only flips visibility and toggle flags and raises change
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TelecontrolCore.Data;
using TelecontrolCore.Data.CSV;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.Plausibility;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Protocol.DNP3;
using TelecontrolCore.Data.Protocol.DNP3.DeviceProfile;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data.Protocol.IEC60870;
using TelecontrolCore.Data.Protocol.IEC60870.DataObject;
using TelecontrolCore.Data.Status;
using TelecontrolCore.Data.XML;
using TelecontrolCore.ViewModel.MVVM;
using TelecontrolCore.View;
using TelecontrolCore.View.Wizard;
using ActiproSoftware.Products.Shared;
using ActiproSoftware.Products.Docking;

namespace TelecontrolCore.ViewModel.UserInterface
{
    /// <summary>
    /// View model bound by the ribbon. It shares all project, mapping, logging and settings state
    /// through the static CDataManager rather than holding its own copies.
    /// </summary>
    class CUIRibbon_ViewModel : CBaseViewModel
    {
        /// <summary>
        /// Has no initializer, so it starts as Visible (the enum's zero value). This matches
        /// SelectProtocol_DNP3 starting true; only SelectProtocol changes it afterwards.
        /// </summary>
        public Visibility Visibility_DNP3 { get; set; }

        /// <summary>
        /// All commands are created in the constructor. Those given a Can... delegate are enabled
        /// according to it, and the rest have no enable check passed.
        /// </summary>
        public CCommand Command_ProjectCheck { get; set; }
        public CCommand Command_ProjectSort { get; set; }
        public CCommand Command_AddObject { get; set; }
        public CCommand Command_ApplicationInfo { get; set; }
        public CCommand Command_Database { get; set; }
        public CCommand Command_ProjectNew { get; set; }
        public CCommand Command_ProjectOpen { get; set; }
        public CCommand Command_ProjectSave { get; set; }
        public CCommand Command_ProjectSaveAs { get; set; }
        public CCommand Command_ProjectUpload { get; set; }
        public CCommand Command_ProjectDownload { get; set; }
        public CCommand Command_ShowOnlyVarnames { get; set; }
        public CCommand Command_DeviceProperties { get; set; }
        public CCommand Command_SelectProtocol { get; set; }
        public CCommand Command_CreateCfg { get; set; }



        /// <summary>
        /// Counter type chosen in the ribbon for new DNP3 counters. It stays null until
        /// InitializePreselect finds the stored ID in AnalogCntType.
        /// </summary>
        private CPropertyModel.CEnumItem _PreselectCntType;
        public CPropertyModel.CEnumItem PreselectCntType
        {
            get
            {
                return _PreselectCntType;
            }
            // The value must not be null, since its ID is read at once. The ID is persisted before
            // the icon is chosen, so the stored setting follows every selection.
            set
            {
                _PreselectCntType = value;
                CDataManager.AppProperties.PreselectCntType = value.ID;

                // Only IDs 1 and 2 have their own icon, and any other ID falls to the last branch.
                // For example, ID 0x02 shows Tree_Cnt32Bit.png, while ID 0x03 or 0x00 shows
                // Tree_Cnt16Bit.png.
                if (_PreselectCntType.ID == 0x01)
                {
                    RibbonDNP3_CntImage = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_CntBool.png"));
                }
                else if (_PreselectCntType.ID == 0x02)
                {
                    RibbonDNP3_CntImage = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_Cnt32Bit.png"));
                }
                else
                {
                    RibbonDNP3_CntImage = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_Cnt16Bit.png"));
                }

                // The image properties are plain auto-properties that raise nothing themselves, so
                // the notification must be sent here or the ribbon keeps the old icon.
                PropChanged("RibbonDNP3_CntImage");
            }
        }

        /// <summary>
        /// Analog output type preselected for new DNP3 analog outputs. Its choices come from the
        /// same AnalogVarType list used for analog inputs.
        /// </summary>
        private CPropertyModel.CEnumItem _PreselectAOType;
        public CPropertyModel.CEnumItem PreselectAOType
        {
            get
            {
                return _PreselectAOType;
            }
            set
            {
                _PreselectAOType = value;
                CDataManager.AppProperties.PreselectAOType = value.ID;

                // ID 1 maps to the 32-bit icon and ID 2 to the 16-bit icon; every other ID shows
                // the Real icon.
                if (_PreselectAOType.ID == 0x01)
                {
                    RibbonDNP3_AOImage = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_AO32Bit.png"));
                }
                else if (_PreselectAOType.ID == 0x02)
                {
                    RibbonDNP3_AOImage = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_AO16Bit.png"));
                }
                else
                {
                    RibbonDNP3_AOImage = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_AOReal.png"));
                }

                PropChanged("RibbonDNP3_AOImage");
            }
        }

        /// <summary>
        /// Analog input type preselected for new DNP3 analog inputs. It is stored in AppProperties
        /// alongside the output type, but under its own setting.
        /// </summary>
        private CPropertyModel.CEnumItem _PreselectAIType;
        public CPropertyModel.CEnumItem PreselectAIType
        {
            get
            {
                return _PreselectAIType;
            }
            set
            {
                _PreselectAIType = value;
                CDataManager.AppProperties.PreselectAIType = value.ID;

                // Same ID-to-icon rule as the output type: 1 gives 32-bit, 2 gives 16-bit, and
                // anything else gives Real.
                if (_PreselectAIType.ID == 0x01)
                {
                    RibbonDNP3_AIImage = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_AI32Bit.png"));
                }
                else if (_PreselectAIType.ID == 0x02)
                {
                    RibbonDNP3_AIImage = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_AI16Bit.png"));
                }
                else
                {
                    RibbonDNP3_AIImage = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_AIReal.png"));
                }

                PropChanged("RibbonDNP3_AIImage");
            }
        }

        /// <summary>
        /// Measured-value kind preselected for new IEC 60870 objects whose type name contains
        /// "_M_". It is read without a null check in ChangePreselectPropertyValue_IEC60870.
        /// </summary>
        private CPropertyModel.CEnumItem _Preselect60870MeasureMon;
        public CPropertyModel.CEnumItem PreselectIEC60870MeasureMon
        {
            get
            {
                return _Preselect60870MeasureMon;
            }
            set
            {
                _Preselect60870MeasureMon = value;
                CDataManager.AppProperties.Preselect60870MeasureMon = value.ID;

                // ID 1 shows the Skal icon and ID 2 the Float icon; all other IDs show the Norm
                // icon.
                if (_Preselect60870MeasureMon.ID == 0x01)
                {
                    RibbonIEC60870_MeasureMonImage = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_60870_ME_Skal.png"));
                }
                else if (_Preselect60870MeasureMon.ID == 0x02)
                {
                    RibbonIEC60870_MeasureMonImage = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_60870_ME_Float.png"));
                }
                else
                {
                    RibbonIEC60870_MeasureMonImage = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_60870_ME_Norm.png"));
                }

                PropChanged("RibbonIEC60870_MeasureMonImage");
            }
        }

        /// <summary>
        /// Measured-value kind preselected for IEC 60870 information objects whose type name lacks
        /// "_M_". Like the monitor setting, it is read without a null check when such an object is
        /// added.
        /// </summary>
        private CPropertyModel.CEnumItem _Preselect60870MeasureCtl;
        public CPropertyModel.CEnumItem PreselectIEC60870MeasureCtl
        {
            get
            {
                return _Preselect60870MeasureCtl;
            }
            set
            {
                _Preselect60870MeasureCtl = value;
                CDataManager.AppProperties.Preselect60870MeasureCtl = value.ID;

                // Same mapping as the monitor variant, but with the SE icon set: 1 gives Skal, 2
                // gives Float, and anything else gives Norm.
                if (_Preselect60870MeasureCtl.ID == 0x01)
                {
                    RibbonIEC60870_MeasureCtlImage = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_60870_SE_Skal.png"));
                }
                else if (_Preselect60870MeasureCtl.ID == 0x02)
                {
                    RibbonIEC60870_MeasureCtlImage = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_60870_SE_Float.png"));
                }
                else
                {
                    RibbonIEC60870_MeasureCtlImage = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_60870_SE_Norm.png"));
                }

                PropChanged("RibbonIEC60870_MeasureCtlImage");
            }
        }



        /// <summary>
        /// SQLite and debug visibility change only in the constructor, from command-line arguments,
        /// so no change notification is needed for them.
        /// </summary>
        public Visibility Visibility_SQLite { get; set; } = Visibility.Collapsed;
        public Visibility Visibility_Debug { get; set; } = Visibility.Collapsed;
        public Visibility Visibility_IEC60870 { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// Filled by InitializePreselect, which replaces these empty lists with enum entries. The
        /// preselect setters only accept items from these lists.
        /// </summary>
        public List<CPropertyModel.CEnumItem> AnalogVarType { get; set; } = new List<CPropertyModel.CEnumItem>();
        public List<CPropertyModel.CEnumItem> AnalogCntType { get; set; } = new List<CPropertyModel.CEnumItem>();
        public List<CPropertyModel.CEnumItem> IEC60870MeasureMon { get; set; } = new List<CPropertyModel.CEnumItem>();
        public List<CPropertyModel.CEnumItem> IEC60870MeasureCtl { get; set; } = new List<CPropertyModel.CEnumItem>();
        /// <summary>
        /// Nullable because toggle controls bind to bool?. SelectProtocol always writes a definite
        /// true or false, and the two flags are kept opposite.
        /// </summary>
        public bool? SelectProtocol_IEC60870 { get; set; } = false;
        public bool? SelectProtocol_DNP3 { get; set; } = true;
        /// <summary>
        /// Until a preselection is restored or chosen, each ribbon button shows a generic group
        /// icon. A preselect setter replaces it with a type-specific one.
        /// </summary>
        public ImageSource RibbonDNP3_CntImage { get; set; } = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_GrpCnt.png"));
        public ImageSource RibbonDNP3_AIImage { get; set; } = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_GrpAI.png"));
        public ImageSource RibbonDNP3_AOImage { get; set; } = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_GrpAO.png"));
        public ImageSource RibbonIEC60870_MeasureMonImage { get; set; } = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_60870_SP.png"));
        public ImageSource RibbonIEC60870_MeasureCtlImage { get; set; } = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component/Resources/Tree_60870_SE.png"));

        /// <summary>
        /// The value lives only in AppProperties, so there is no backing field. A null from a
        /// three-state control is stored as false.
        /// </summary>
        public bool? ShowOnlyVarnames
        {
            get
            {
                return CDataManager.AppProperties.ShowOnlyVarnames;
            }
            set
            {
                CDataManager.AppProperties.ShowOnlyVarnames = value ?? false;
            }
        }
        public List<string> LanguageList
        {
            get
            {
                // Rebuilt from CPropertyModel on every read, so its order and content follow
                // GetSuppLanguages.
                return CPropertyModel.GetSuppLanguages().Select(x => x.Name).ToList();
            }
        }
        public string SelectedLanguage
        {
            get
            {
                // The tag comparison ignores case, so a stored "DE" matches a supported tag "de".
                // A tag with no match yields a null name, and the selector then shows nothing.
                CPropertyModel.CSupportedLanguage Result = CPropertyModel.GetSuppLanguages().Find(x => x.Tag.ToLower() == CDataManager.AppProperties.CurrentLangTag.ToLower());

                if (Result != null)
                {
                    return Result.Name;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // The lookup is by display name, exactly as LanguageList returns it. An unknown or
                // null name falls back to the "en" tag instead of keeping the previous language.
                CPropertyModel.CSupportedLanguage Result = CPropertyModel.GetSuppLanguages().Find(x => x.Name == value);
                if (Result != null)
                {
                    CDataManager.AppProperties.CurrentLangTag = Result.Tag;
                }
                else
                {
                    CDataManager.AppProperties.CurrentLangTag = "en";
                }
                PropChanged("SelectedLanguage");

                // The two status bar names are notified as well, so anything bound to them
                // re-reads its value after the language switch.
                PropChanged("StatusBar_MaxConnectors");
                PropChanged("StatusBar_MaxObjects");

                // Pushes the new language into the docking and window command texts, which do not
                // go through the application's own bindings.
                CurrentLanguageChanged();
            }
        }
        /// <summary>
        /// Initialized when the object is built, before the constructor body runs, so the
        /// constructor can already search it for the stored MappingViewIx.
        /// </summary>
        public List<CPropertyModel.CEnumItem> MappingViewList { get; set; } = CPropertyModel.GetEnum("ENUM_IONomenclature", CPropertyModel.Protocol.None).Entries;
        private CPropertyModel.CEnumItem _SelectedMappingView;
        public CPropertyModel.CEnumItem SelectedMappingView
        {
            get
            {
                return _SelectedMappingView;
            }
            set
            {
                // Null is ignored, so clearing the selection in the UI neither resets
                // MappingViewIx nor raises a notification.
                if (value != null)
                {
                    _SelectedMappingView = value;
                    CDataManager.AppProperties.MappingViewIx = value.ID;
                    PropChanged("SelectedMappingView");
                }
            }
        }


        /// <summary>
        /// The order matters. InitializePreselect needs CDataManager.AppProperties to be loaded
        /// already, because it reads the stored IDs and, through the setters, writes them straight
        /// back.
        /// </summary>
        public CUIRibbon_ViewModel()
        {
            Command_ProjectCheck = new CCommand(ProjectCheck);
            Command_ProjectSort = new CCommand(ProjectSort);
            Command_Database = new CCommand(Database);
            Command_CreateCfg = new CCommand(CreateCfg);

            Command_ProjectNew = new CCommand(ProjectNew);
            Command_ProjectOpen = new CCommand(ProjectOpen, CanProjectOpen);
            Command_ProjectSave = new CCommand(ProjectSave, CanProjectSave);
            Command_ProjectSaveAs = new CCommand(ProjectSaveAs, CanProjectSaveAs);
            Command_ProjectUpload = new CCommand(ProjectUpload, CanProjectUpload);
            Command_ProjectDownload = new CCommand(ProjectDownload, CanProjectDownload);

            Command_DeviceProperties = new CCommand(DeviceProperties);
            Command_ShowOnlyVarnames = new CCommand(DisplayOnlyVarnames);
            Command_AddObject = new CCommand(AddObject, CanAddObject);

            Command_ApplicationInfo = new CCommand(ApplicationInfo);
            Command_SelectProtocol = new CCommand(SelectProtocol);

            //Start CLine-Arguments
            if (Environment.GetCommandLineArgs().Contains("database"))
            {
                Visibility_SQLite = Visibility.Visible;
            }

            if (Environment.GetCommandLineArgs().Contains("debug"))
            {
                Visibility_Debug = Visibility.Visible;
                Visibility_SQLite = Visibility.Visible;
            }

            //End CLine-Arguments
            InitializePreselect();
            // Called once at start-up so the docking texts are localized even before any language
            // change.
            CurrentLanguageChanged();


            //Write default setting to project parameter
            if (MappingViewList.Exists(x => x.ID == CDataManager.AppProperties.MappingViewIx))
            {
                SelectedMappingView = MappingViewList.Find(x => x.ID == CDataManager.AppProperties.MappingViewIx);
            }
        }

        private void ProjectSort(object obj)
        {
            // Reorders the DNP3 analog objects of the whole current project in place. The success
            // message is logged without any check of the result.
            CDNP3AnalogOrder.OrderProject(CDataManager.ProjectList.Current);
            CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_INFO, null, CLanguageModel.GetText("msgSortDone"));
        }
        private void ProjectCheck(object obj)
        {
            // The log is cleared first, so after the check it holds only messages from this run.
            CDataManager.StatusLogging.Clear();
            // Unused local variables are removed before the plausibility check, so they are
            // neither reported nor kept. This changes the mapping even when the check then fails.
            CDataManager.MappingList.Current.DeleteUnusedLocalVariables(CDataManager.ProjectList.Current);
            // The success message appears only when Check returns true; on failure, any messages
            // come from the check itself.
            if (CPlausibilityCheck.Check(CDataManager.ProjectList.Current, CDataManager.MappingList.Current))
            {
                CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_INFO, null, CLanguageModel.GetText("msgPCheck_Done"));
            }
        }
        private void CreateCfg(object obj)
        {
            SaveFileDialog SaveFileDialog = new SaveFileDialog();
            SaveFileDialog.Title = "Save cfg file";
            SaveFileDialog.Filter = CLanguageModel.GetText("msgFilterXML") + " (*.txt)|*.txt";

            if (SaveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The generated code stream is copied byte for byte into the chosen file.
                // FileMode.Create overwrites an existing file, and both streams are disposed by
                // the using blocks.
                using (Stream stream = CCodesysCodeProject.GetCodesysCodeStream(CDataManager.ProjectList.Current, CDataManager.MappingList.Current, CDataManager.StatusLogging))
                using (FileStream outputFileStream = new FileStream(SaveFileDialog.FileName, FileMode.Create))
                    stream.CopyTo(outputFileStream);
            }
        }
        private void Database(object obj)
        {
            WindowDatabase wnd_Database = new WindowDatabase();
            // Setting the owner centers the modal window over the main window and keeps it in
            // front of it.
            wnd_Database.Owner = System.Windows.Application.Current.MainWindow;
            wnd_Database.ShowDialog();
        }
        public void DisplayOnlyVarnames(object obj)
        {
            // The setting is flipped directly instead of going through the ShowOnlyVarnames
            // property, so the notification on the next line must be sent by hand.
            CDataManager.AppProperties.ShowOnlyVarnames = !CDataManager.AppProperties.ShowOnlyVarnames;
            PropChanged("ShowOnlyVarnames");

            // The selected element is set to null and then restored, which makes two real changes
            // even though the final selection is the same. Views that only react to a selection
            // change therefore redraw with the new naming.
            IBaseElement itfSelected = CDataManager.ProjectList.Current.SelectedElement;
            CDataManager.ProjectList.Current.SelectedElement = null;
            CDataManager.ProjectList.Current.SelectedElement = itfSelected;
        }
        private void SelectProtocol(object obj)
        {
            // Only the exact string "IEC60870" selects IEC 60870. Any other parameter, including
            // "DNP3", falls to the DNP3 branch.
            if (obj.ToString() == "IEC60870")
            {
                Visibility_IEC60870 = Visibility.Visible;
                Visibility_DNP3 = Visibility.Collapsed;
                SelectProtocol_IEC60870 = true;
                SelectProtocol_DNP3 = false;
            }
            else
            {
                Visibility_IEC60870 = Visibility.Collapsed;
                Visibility_DNP3 = Visibility.Visible;
                SelectProtocol_IEC60870 = false;
                SelectProtocol_DNP3 = true;
            }

            // All four properties are auto-properties, so the bound toggles and panels refresh
            // only because of these explicit notifications.
            PropChanged("SelectProtocol_IEC60870");
            PropChanged("SelectProtocol_DNP3");
            PropChanged("Visibility_IEC60870");
            PropChanged("Visibility_DNP3");
        }
        public void ProjectNew(object obj)
        {
            // Nothing is changed unless the user answers Yes.
            if (System.Windows.Forms.MessageBox.Show(CLanguageModel.GetText("msgProjectNew"), CLanguageModel.GetText("msgInfo"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                CDataManager.StatusLogging.Clear();
                CDataManager.ProjectList.Current.Clear();

                // The mapping is reset, with a fresh local module, only when no device is assigned
                // (DeviceID is Guid.Empty). With a device assigned, the existing mapping survives
                // the new project.
                if (CDataManager.MappingList.Current.DeviceID == Guid.Empty)
                {
                    CDataManager.MappingList.Current.Clear();
                    CDataManager.MappingList.Current.Create_LocalModule();
                }

                CDataManager.AppProperties.ApplicationName = string.Empty;
                // Clearing the save path makes the next ProjectSave fall through to Save As
                // instead of overwriting the old file.
                CDataManager.AppProperties.ApplicationSavePath = string.Empty;

                CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_INFO, null, CLanguageModel.GetText("msgProjectNewInfo"));
                // Marks the data as changed once the reset is complete.
                CDataManager.IsDirty();
            }
        }
        public void ApplicationInfo(object obj)
        {
            WindowInfo info = new WindowInfo();
            info.Owner = System.Windows.Application.Current.MainWindow;
            info.ShowDialog();
        }
        private bool CanProjectOpen(object obj)
        {
            return true;
        }
        public void ProjectOpen(object obj)
        {
            OpenFileDialog OpenFileDialog = new OpenFileDialog();
            OpenFileDialog.Title = CLanguageModel.GetText("msgOpenProjectTitle");
            // The dialog filter is built up in order: .wtc always comes first, .csv only when the
            // selected element supports CSV, and the .xml device profile always comes last.
            OpenFileDialog.Filter = CLanguageModel.GetText("msgFilterXML") + " (*.wtc)|*.wtc";

            // The selected element's CanExportAsCSV is read here, and again after the dialog
            // closes, on the element selected at that time.
            if (CDataManager.ProjectList.Current.SelectedElement.CanExportAsCSV)
            {
                OpenFileDialog.Filter = OpenFileDialog.Filter + "|" + CLanguageModel.GetText("msgFilterCSV") + " (*.csv*)|*.csv";
            }
            OpenFileDialog.Filter = OpenFileDialog.Filter + "|" + CLanguageModel.GetText("msgFilterDeviceProfile") + " (*.xml)|*.xml";

            if (OpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The action is chosen from the file extension, lower-cased, so "PROJECT.WTC" is
                // handled like "project.wtc". A file whose extension matches none of these
                // branches is ignored.
                if (Path.GetExtension(OpenFileDialog.FileName).ToLower() == ".wtc")
                {
                    // XML - Telecontrol project file
                    CXMLProject.Load(OpenFileDialog.FileName, CDataManager.ProjectList.Current, CDataManager.MappingList.Current, CDataManager.StatusLogging);
                    // Only a .wtc load sets the save path. Opening a device profile or CSV leaves
                    // it unchanged, so a later Save still targets the last .wtc file.
                    CDataManager.AppProperties.ApplicationSavePath = OpenFileDialog.FileName;
                }
                else if (Path.GetExtension(OpenFileDialog.FileName).ToLower() == ".xml")
                {
                    // DNP3 device profile
                    CLoadDNP3DeviceProfile.Load(OpenFileDialog.FileName, CDataManager.ProjectList.Current, CDataManager.StatusLogging);
                }
                else if (Path.GetExtension(OpenFileDialog.FileName).ToLower() == ".csv")
                {
                    if (CDataManager.ProjectList.Current.SelectedElement.CanExportAsCSV)
                    {
                        WindowCSVLoad WindowCSVLoad = new WindowCSVLoad();
                        WindowCSVLoad.Owner = System.Windows.Application.Current.MainWindow;
                        WindowCSVLoad.ShowDialog();

                        // The CSV dialog's Result carries both the load mode and the cancel
                        // choice; anything but Cancel is passed straight to the loader as the
                        // mode.
                        if (WindowCSVLoad.Result != Enum_LoadType.Cancel)
                        {
                            CLoadCSV.Load(OpenFileDialog.FileName, CDataManager.ProjectList.Current, CDataManager.StatusLogging, WindowCSVLoad.Result);
                        }

                    }
                }
            }
        }
        private bool CanProjectSave(object obj)
        {
            // Enabled only when the current project holds more than one element; with one or none,
            // saving stays disabled.
            return CDataManager.ProjectList.Current.Count() > 1;
        }
        public void ProjectSave(object obj)
        {
            // Without a known path, this behaves like Save As, which also records the path if the
            // user picks a .wtc file.
            if (string.IsNullOrEmpty(CDataManager.AppProperties.ApplicationSavePath))
            {
                ProjectSaveAs(obj);
            }
            else
            {
                // The save path is only ever set from .wtc files in this class. This check makes
                // Save write nothing when the path has any other extension.
                if (Path.GetExtension(CDataManager.AppProperties.ApplicationSavePath).ToLower() == ".wtc")
                {
                    CXMLProject.Save(CDataManager.AppProperties.ApplicationSavePath, CDataManager.ProjectList.Current, CDataManager.MappingList.Current, CDataManager.StatusLogging);
                }
            }
        }
        private bool CanProjectSaveAs(object obj)
        {
            return CDataManager.ProjectList.Current.Count() > 1;
        }
        private void ProjectSaveAs(object obj)
        {
            SaveFileDialog SaveFileDialog = new SaveFileDialog();
            SaveFileDialog.Title = CLanguageModel.GetText("msgSaveProjectTitle");
            SaveFileDialog.Filter = CLanguageModel.GetText("msgFilterXML") + " (*.wtc)|*.wtc";

            // The device profile filter is offered only when the project contains at least one
            // CServerDNP3 element.
            if (CDataManager.ProjectList.Current.Any(x => x is CServerDNP3))
            {
                SaveFileDialog.Filter = SaveFileDialog.Filter + "|" + CLanguageModel.GetText("msgFilterDeviceProfile") + " (*.xml)|*.xml";
            }

            if (CDataManager.ProjectList.Current.SelectedElement.CanExportAsCSV)
            {
                SaveFileDialog.Filter = SaveFileDialog.Filter + "|" + CLanguageModel.GetText("msgFilterCSV") + " (*.csv*)|*.csv";
            }

            if (SaveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (Path.GetExtension(SaveFileDialog.FileName).ToLower() == ".wtc")
                {
                    CXMLProject.Save(SaveFileDialog.FileName, CDataManager.ProjectList.Current, CDataManager.MappingList.Current, CDataManager.StatusLogging);
                    // Only a .wtc save updates the save path. Exporting an .xml profile or a .csv
                    // file does not redirect later Save calls.
                    CDataManager.AppProperties.ApplicationSavePath = SaveFileDialog.FileName;
                }
                else if (Path.GetExtension(SaveFileDialog.FileName).ToLower() == ".xml")
                {
                    // The profile is written only after a successful plausibility check. Otherwise
                    // the user gets an error box and no file is written.
                    if (CPlausibilityCheck.Check(CDataManager.ProjectList.Current, CDataManager.MappingList.Current))
                    {
                        CSaveDNP3DeviceProfile.Save(SaveFileDialog.FileName, CDataManager.ProjectList.Current, CDataManager.StatusLogging);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(CLanguageModel.GetText("msgPCheckDNP3DeviceProfile"), CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else if (Path.GetExtension(SaveFileDialog.FileName).ToLower() == ".csv")
                {
                    // CanExportAsCSV is read again here, so a CSV file is written only if the
                    // selected element still supports CSV after the dialog closes.
                    if (CDataManager.ProjectList.Current.SelectedElement.CanExportAsCSV)
                    {
                        CSaveCSV.Save(SaveFileDialog.FileName, CDataManager.ProjectList.Current, CDataManager.MappingList.Current, CDataManager.StatusLogging);
                    }
                }
            }
        }
        private bool CanProjectUpload(object obj)
        {
            return true;
        }
        public void ProjectUpload(object obj)
        {
            WindowUpDownload wnd_UpDownload = new WindowUpDownload();
            wnd_UpDownload.Owner = System.Windows.Application.Current.MainWindow;
            // Upload is set before ShowDialog, so the window knows its direction when it opens.
            // ProjectDownload sets false in the same place.
            wnd_UpDownload.Upload = true;
            wnd_UpDownload.ShowDialog();
        }
        private bool CanProjectDownload(object obj)
        {
            // Follows the same rule as saving: download needs more than one element in the current
            // project.
            return CDataManager.ProjectList.Current.Count() > 1;
        }
        public void ProjectDownload(object obj)
        {
            // Unused local variables are removed first, as in ProjectCheck, so the ordering check
            // and plausibility check see the trimmed mapping.
            CDataManager.MappingList.Current.DeleteUnusedLocalVariables(CDataManager.ProjectList.Current);

            // When this check returns false, the user is offered a sort. Answering No leaves the
            // project unsorted.
            if (!CDNP3AnalogOrder.CheckProjectIfOrderNecessary(CDataManager.ProjectList.Current))
            {
                if (System.Windows.Forms.MessageBox.Show(CLanguageModel.GetText("msgAnalogueSort"), CLanguageModel.GetText("msgInfo"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    //Yes
                    CDNP3AnalogOrder.OrderProject(CDataManager.ProjectList.Current);
                }
            }

            // The check is repeated after the optional sort. If it still returns false, for
            // example because the user declined, the method ends without a dialog or message.
            if (CDNP3AnalogOrder.CheckProjectIfOrderNecessary(CDataManager.ProjectList.Current))
            {
                // The transfer window opens only when the plausibility check passes. Otherwise a
                // single generic error box is shown.
                if (CPlausibilityCheck.Check(CDataManager.ProjectList.Current, CDataManager.MappingList.Current))
                {
                    WindowUpDownload wnd_UpDownload = new WindowUpDownload();
                    wnd_UpDownload.Owner = System.Windows.Application.Current.MainWindow;
                    wnd_UpDownload.Upload = false;
                    wnd_UpDownload.ShowDialog();
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(CLanguageModel.GetText("msgPCheck_Error"), CLanguageModel.GetText("msgError"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
        }
        public void DeviceProperties(object obj)
        {
            WindowWizard wndWizard = new WindowWizard();
            wndWizard.Owner = System.Windows.Application.Current.MainWindow;
            wndWizard.ShowDialog();
        }
        private void AddObject(object obj)
        {
            // The command parameter's string form names the object to create. A null result means
            // nothing was added, and the preselection and dirty flag are then skipped.
            IBaseElement itfElement = CDataManager.ProjectList.Current.AddObject(obj.ToString());

            if (itfElement != null)
            {
                // The preselected types and addresses are applied before marking the project
                // dirty, so the dirty state covers the fully set-up object.
                ChangePreselectPropertyValue(itfElement);
                CDataManager.IsDirty();
            }
        }
        private bool CanAddObject(object obj)
        {
            return true;
        }

        #region Preselect
        private void InitializePreselect()
        {
            // The analog input enum also feeds the analog output preselection, so both offer the
            // same type IDs.
            AnalogVarType = CPropertyModel.GetEnum("ENUM_AnalogVarTypeAI_Static", CPropertyModel.Protocol.DNP3).Entries;
            AnalogCntType = CPropertyModel.GetEnum("ENUM_Counter_Type", CPropertyModel.Protocol.DNP3).Entries;

            // Monitor and control lists are filled from the same enum by two separate calls, so
            // they offer the same IDs.
            IEC60870MeasureMon = CPropertyModel.GetEnum("ENUM_MeasuredValue", CPropertyModel.Protocol.IEC60870).Entries;
            IEC60870MeasureCtl = CPropertyModel.GetEnum("ENUM_MeasuredValue", CPropertyModel.Protocol.IEC60870).Entries;


            //Load last selcted value from application properties.
            if (AnalogVarType.Exists(x => x.ID == CDataManager.AppProperties.PreselectAOType)) { PreselectAOType = AnalogVarType.Find(x => x.ID == CDataManager.AppProperties.PreselectAOType); }
            if (AnalogVarType.Exists(x => x.ID == CDataManager.AppProperties.PreselectAIType)) { PreselectAIType = AnalogVarType.Find(x => x.ID == CDataManager.AppProperties.PreselectAIType); }
            if (AnalogCntType.Exists(x => x.ID == CDataManager.AppProperties.PreselectCntType)) { PreselectCntType = AnalogCntType.Find(x => x.ID == CDataManager.AppProperties.PreselectCntType); }

            if (IEC60870MeasureMon.Exists(x => x.ID == CDataManager.AppProperties.Preselect60870MeasureMon)) { PreselectIEC60870MeasureMon = IEC60870MeasureMon.Find(x => x.ID == CDataManager.AppProperties.Preselect60870MeasureMon); }
            if (IEC60870MeasureCtl.Exists(x => x.ID == CDataManager.AppProperties.Preselect60870MeasureCtl)) { PreselectIEC60870MeasureCtl = IEC60870MeasureCtl.Find(x => x.ID == CDataManager.AppProperties.Preselect60870MeasureCtl); }

        }
        private void ChangePreselectPropertyValue(IBaseElement itfElement) //So that the preselected properties are already set in new objects, so that the user does not have to set them.
        {
            // The checks are exclusive: DNP3 data objects return after their preselection, and IEC
            // 60870 data objects get both a type and an address and then return. Only elements
            // that are neither can reach the ASDU branch.
            if (CDataManager.ProjectList.Current.IsDataObject_DNP3(itfElement.GetType()))
            {
                ChangePreselectPropertyValue_DNP3(itfElement); return;
            }
            if (CDataManager.ProjectList.Current.IsDataObject_IEC60870(itfElement.GetType()))
            {
                ChangePreselectPropertyValue_IEC60870(itfElement);
                ChangeObjectAddr_IEC60870(itfElement); return;
            }

            if (itfElement is CASDULayer)
            {
                ChangeASDUAddr_IEC60870(itfElement);
            }
        }
        /// <summary>
        /// Matching on the type name means a renamed class silently stops receiving its preselected
        /// type.
        /// Without a preselection, the element keeps its default type.
        /// </summary>
        private void ChangePreselectPropertyValue_DNP3(IBaseElement itfElement)
        {
            // Exactly one property is set, matched by the exact class name. A preselection left
            // null, because its stored ID was not found at start-up, leaves the new element
            // unchanged.
            if (itfElement.GetType().Name == "CAnalogInput" && PreselectAIType != null)
            {
                itfElement.SetProperty("AnalogInput_AIType", PreselectAIType.ID.ToString());
            }
            else if (itfElement.GetType().Name == "CAnalogOutput" && PreselectAOType != null)
            {
                itfElement.SetProperty("AnalogOutput_AOType", PreselectAOType.ID.ToString());
            }
            else if (itfElement.GetType().Name == "CCounter" && PreselectCntType != null)
            {
                itfElement.SetProperty("Counter_CntType", PreselectCntType.ID.ToString());
            }
        }
        private void ChangePreselectPropertyValue_IEC60870(IBaseElement itfElement)
        {
            // Elements not implementing IInfoObjectServer get no type change. For the others, the
            // timestamp comes straight from AppProperties, while the measured-value kind comes
            // from the ribbon preselection.
            if (itfElement is IInfoObjectServer)
            {
                var itfInfoObject = itfElement as IInfoObjectServer;

                // Type names containing "_M_" take the monitor-direction settings, and all other
                // information objects take the control-direction settings.
                if (itfElement.GetType().Name.Contains("_M_"))
                {
                    itfInfoObject.ChangeDataObjectType(CDataManager.AppProperties.Preselect60870TimestampMon, PreselectIEC60870MeasureMon.ID);
                }
                else
                {
                    itfInfoObject.ChangeDataObjectType(CDataManager.AppProperties.Preselect60870TimestampCtl, PreselectIEC60870MeasureCtl.ID);
                }
            }
        }

        private void ChangeObjectAddr_IEC60870(IBaseElement itfElement)
        {
            if (itfElement is IInfoObjectServer)
            {
                var itfInfoObject = itfElement as IInfoObjectServer;

                // Only siblings of the exact same runtime type under the same parent are compared,
                // and the new element itself is left out. Because the type matches exactly, every
                // sibling found can be cast to IInfoObjectServer.
                List<IInfoObjectServer> ListObject = itfElement.Parent.Subnodes.FindAll(x => x.GetType() == itfElement.GetType() && x != itfElement).Cast<IInfoObjectServer>().ToList();
                if (ListObject.Count > 0)
                {
                    // The new object takes the next address after the highest sibling. With
                    // siblings at 5 and 9, it gets 10. With no siblings, it keeps the address it
                    // was created with.
                    uint MaxObjectAddr = ListObject.Max(x => x.ObjectAddr);

                    // When the highest sibling already holds uint.MaxValue, the address is left as
                    // it is, since adding 1 would wrap to 0.
                    if (MaxObjectAddr < uint.MaxValue)
                    {
                        itfInfoObject.ChangeDataObjectAddr(MaxObjectAddr + 1);
                    }
                }
            }
        }
        private void ChangeASDUAddr_IEC60870(IBaseElement itfElement)
        {
            CASDULayer cASDULayer = itfElement as CASDULayer;

            // Follows the same rule as object addresses, but only among ASDU layers under the same
            // parent.
            List<CASDULayer> ListObject = itfElement.Parent.Subnodes.FindAll(x => x.GetType() == itfElement.GetType() && x != itfElement).Cast<CASDULayer>().ToList();
            if (ListObject.Count > 0)
            {
                // With sibling ASDU addresses 1 and 3, the new layer gets 4. With no siblings, its
                // address is unchanged.
                int MaxObjectAddr = ListObject.Max(x => x.ASDUAddress);

                // This guard keeps the int from overflowing into a negative address when a sibling
                // already holds int.MaxValue.
                if (MaxObjectAddr < int.MaxValue)
                {
                    cASDULayer.ChangeASDUAddr(MaxObjectAddr + 1);
                }
            }
        }

        #endregion

        private void CurrentLanguageChanged()
        {
            // These calls overwrite the window command texts built into the Actipro libraries with
            // the current language's entries, and run again on each language change.
            ActiproSoftware.Products.Shared.SR.SetCustomString(ActiproSoftware.Products.Shared.SRName.UICommandCloseWindowText.ToString(), CLanguageModel.GetText("msgUICommandCloseWindowText"));
            ActiproSoftware.Products.Shared.SR.SetCustomString(ActiproSoftware.Products.Shared.SRName.UICommandMaximizeWindowText.ToString(), CLanguageModel.GetText("msgUICommandMaximizeWindowText"));
            ActiproSoftware.Products.Shared.SR.SetCustomString(ActiproSoftware.Products.Shared.SRName.UICommandMinimizeWindowText.ToString(), CLanguageModel.GetText("msgUICommandMinimizeWindowText"));
            ActiproSoftware.Products.Shared.SR.SetCustomString(ActiproSoftware.Products.Shared.SRName.UICommandRestoreWindowText.ToString(), CLanguageModel.GetText("msgUICommandRestoreWindowText"));

            ActiproSoftware.Products.Docking.SR.SetCustomString(ActiproSoftware.Products.Docking.SRName.UICommandMakeDockedWindowText.ToString(), CLanguageModel.GetText("msgUICommandMakeDockedWindowText"));
            ActiproSoftware.Products.Docking.SR.SetCustomString(ActiproSoftware.Products.Docking.SRName.UICommandMakeDocumentWindowText.ToString(), CLanguageModel.GetText("msgUICommandMakeDocumentWindowText"));
            ActiproSoftware.Products.Docking.SR.SetCustomString(ActiproSoftware.Products.Docking.SRName.UICommandMakeFloatingWindowText.ToString(), CLanguageModel.GetText("msgUICommandMakeFloatingWindowText"));
            ActiproSoftware.Products.Docking.SR.SetCustomString(ActiproSoftware.Products.Docking.SRName.UICommandToggleWindowAutoHideStateText.ToString(), CLanguageModel.GetText("msgUICommandToggleWindowAutoHideStateText"));
            // The auto-hide button tooltip reuses the auto-hide command text instead of having its
            // own entry.
            ActiproSoftware.Products.Docking.SR.SetCustomString(ActiproSoftware.Products.Docking.SRName.UIToolWindowContainerToggleAutoHideButtonToolTip.ToString(), CLanguageModel.GetText("msgUICommandToggleWindowAutoHideStateText"));
            ActiproSoftware.Products.Docking.SR.SetCustomString(ActiproSoftware.Products.Docking.SRName.UICommandCloseWindowText.ToString(), CLanguageModel.GetText("msgUICommandCloseWindowText"));
        }
    }
}
