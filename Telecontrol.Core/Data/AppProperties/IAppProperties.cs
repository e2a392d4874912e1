/*
 * Contract through which the rest of the program reads and changes the stored user settings,
 * listens for language, application name and mapping view changes, and triggers saving and
 * loading. Layout data travels separately as a raw XML string through SaveLayout and ReadLayout.
 */
using System.Collections.Generic;
using System;

namespace TelecontrolCore.Data.AppProperties
{
    public interface IAppProperties
    {
        double WindowPos_Top { get; set; }
        double WindowPos_Left { get; set; }
        double WindowPos_Height { get; set; }
        double WindowPos_Width { get; set; }
        bool WindowPos_Maximized { get; set; }


        bool ShowOnlyVarnames { get; set; }

        string CurrentLangTag { get; set; }

        int PreselectAOType { get; set; }
        int PreselectAIType { get; set; }
        int PreselectCntType { get; set; }

        int Preselect60870TimestampMon { get; set; }
        int Preselect60870TimestampCtl { get; set; }
        int Preselect60870MeasureMon { get; set; }
        int Preselect60870MeasureCtl { get; set; }

        int MappingViewIx { get; set; }

        List<CConnectionPara> ConnectionList { get; set; }

        string SelectedConnection { get; set; }

        event EventHandler CurrentLanguageChanged;
        event Action<string> AppNameChanged;
        event Action<int> MappingViewIxChanged;

        /// <summary>
        /// Write-only: setting it only notifies AppNameChanged subscribers.
        /// </summary>
        string ApplicationName { set; }
        string ApplicationSavePath { get; set; }

        void Save();
        void Read();
        void SaveLayout(string sLayout);
        string ReadLayout();
    }
}
