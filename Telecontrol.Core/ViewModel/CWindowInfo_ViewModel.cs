/*
 * Supplies the program name, date and version from CDataManager, a command that opens the
 * third-party software window, and a changelog list for an info window. The constructor first
 * resets the counter shared by every CVersionInfo. It then appends one entry per release from
 * oldest to newest, so each entry's Number counts up from 1 in that order. A final loop reverses
 * the list so the newest release is shown first and the oldest last. Each entry picks its German
 * or English text once, when it is built, from the current language tag.
 */
using System;
using System.Globalization;
using System.Windows;
using TelecontrolCore.Data;
using TelecontrolCore.View;
using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel
{
    /// <summary>
    /// View model behind the info window; everything it exposes is read-only apart from the command
    /// and the list, which are both filled in the constructor.
    /// </summary>
    class CWindowInfo_ViewModel : CBaseViewModel
    {

        public string PRG_NAME
        {
            get { return CDataManager.C_PRG_NAME; }
        }
        public string PRG_DATE
        {
            get { return CDataManager.C_PRG_DATE; }
        }
        public string PRG_VERSION
        {
            get { return CDataManager.C_PRG_VERSION; }
        }


        public CCommand Command_ThirdPartySoftware { get; set; }
        /// <summary>
        /// Collapsed while CDataManager.PlugInActive is true and Visible otherwise; the flag is
        /// read on every get and no change notification is raised here, so a view only sees a new
        /// value when it reads the property again.
        /// </summary>
        public Visibility ThirdPartySoftwareVisibility
        {
            get { return CDataManager.PlugInActive ? Visibility.Collapsed : Visibility.Visible; }
        }

        /// <summary>
        /// One changelog row; its Number comes from a static counter, so numbering depends purely
        /// on construction order and is shared by every instance built since the last reset.
        /// </summary>
        public class CVersionInfo
        {
            /// <summary>
            /// Shared by all instances and never reset by the class itself; the view model
            /// constructor sets it to 0 before building its list so that numbering restarts at 1
            /// for each new view model.
            /// </summary>
            public static int _AllNums = 0;
           
            /// <summary>
            /// Text form of the counter value at construction: the first entry after a reset gets
            /// "1", the twentieth gets "20".
            /// </summary>
            public string Number { get; set; }
            public string Version { get; set; }   
            public string Date { get; set; }
            public string Author { get; set; }
            public string Description { get; set; }

            public string DescriptionDE { get; set; }
            public string DescriptionEN { get; set; }

            /// <summary>
            /// Takes German text, English text, author, version and date in that order; all five
            /// are strings, so swapping two arguments still compiles and only shows up as wrong
            /// text in the window.
            /// </summary>
            public CVersionInfo (string sDescriptionDE, string sDescriptionEN, string sAuthor, string sVersion, string sDate)
            {
                // Any tag that upper-cases to "DE", such as "de" or "De", selects the German text,
                // and every other tag falls back to English; the choice is made once here, so a
                // later language switch does not change rows that already exist.
                if(CDataManager.AppProperties.CurrentLangTag.ToUpper() == "DE")
                {
                    Description = sDescriptionDE;
                }
                else
                {
                    Description = sDescriptionEN;
                }            

                Author = sAuthor;
                Date = sDate;
                Version = sVersion;

                // Incremented before it is formatted, so the first row is numbered 1 rather than
                // 0.
                _AllNums++;
                Number = _AllNums.ToString();             

            }
        }

        /// <summary>
        /// Initialized at declaration so the collection exists before the constructor starts adding
        /// to it.
        /// </summary>
        public MTObservableCollection<CVersionInfo> ChangelogList { get; set; } = new MTObservableCollection<CVersionInfo>();

        public CWindowInfo_ViewModel()
        {

            // The command hands its parameter to ThirdPartySoftware, which casts it to Window, so
            // the view has to pass the owning window as the command parameter.
            Command_ThirdPartySoftware = new CCommand(ThirdPartySoftware);

            // Must run before the first Add: rows built by an earlier instance leave the counter
            // above 0, and without the reset the first row here would not get "1".
            CVersionInfo._AllNums = 0;



            // Oldest release, added first so it gets Number "1" and, after the reversal at the
            // end, ends at index 19, the bottom of the 20 rows; six lines in either language. Each
            // "\n" joined into the text starts a new line in the shown description. The de-DE
            // culture makes DateTime.Parse read the date string as day.month.year whatever the
            // machine culture, and ToString("yyyy-MM-dd") rewrites it as year-month-day, so a
            // dd.MM.yyyy input comes out as yyyy-MM-dd.
            ChangelogList.Add(new CVersionInfo("- WAT25564 Lizenzinfo-Fenster" +
                                               "\n- WAT25863 Geräteinformationen" +
                                               "\n- WAT25862 Pfad Einstellungsdateien" +
                                               "\n- WAT26148 Download Meldung" +
                                               "\n- WAT25859 Vereinfachung Erstinbetriebnahme" +
                                               "\n- WAT26145 Absturz beim Löschen",

                                               "- WAT25564 License Info window" +
                                               "\n- WAT25863 device information" +
                                               "\n- WAT25862 Path setting files" +
                                               "\n- WAT26148 Download Message" +
                                               "\n- WAT25859 Simplification of initial commissioning" +
                                               "\n- WAT26145 Crash on deletion",

                                               "AB",
                                               "V1.0.0.0",
                                               DateTime.Parse("13.04.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));


            // Number "2", ends at index 18 after the reversal; a single item, so no "\n" and one
            // line of text.
            ChangelogList.Add(new CVersionInfo("- WAT26199 Softwarearchitektur",

                                               "- WAT26199 Software architecture",

                                               "AB",
                                               "V1.0.1.0",
                                               DateTime.Parse("28.05.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));

            // Number "3", ends at index 17; eleven "\n"-separated lines in each language.
            ChangelogList.Add(new CVersionInfo("- WAT26394 Basis IEC60870" +
                                               "\n- WAT26393 e!COCKPIT PlugIn" +
                                               "\n- WAT26344 Eingabeprüfung" +
                                               "\n- WAT26307 .wtc Datei öffnen" +
                                               "\n- WAT26306 DNP3: Retain bei Cnt Objekten" +
                                               "\n- WAT26289 Default Werte Signalvorv." +
                                               "\n- WAT26285 Mehrfach Zuweisung von Ausgängen" +
                                               "\n- WAT26273 Default Werte Signalvorv." +
                                               "\n- WAT26271 Signalvorverarbeitung" +
                                               "\n- WAT26140 Download Nachricht" +
                                               "\n- WAT25905 Meldungsfenster",

                                               "- WAT26394 Basic IEC60870" +
                                               "\n- WAT26393 e!COCKPIT PlugIn" +
                                               "\n- WAT26344 Input validation" +
                                               "\n- WAT26307 Open .wtc file" +
                                               "\n- WAT26306 DNP3: Retain at Cnt Objects" +
                                               "\n- WAT26289 Default values at signal pre-process" +
                                               "\n- WAT26285 Multiple assignment of outputs" +
                                               "\n- WAT26289 Default values at signal pre-process" +
                                               "\n- WAT26271 Signal pre-process" +
                                               "\n- WAT26140 Download message" +
                                               "\n- WAT25905 Message window",

                                               "AB",
                                               "V1.0.2.0",
                                               DateTime.Parse("15.06.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));


            // Number "4", ends at index 16; a single line in each language.
            ChangelogList.Add(new CVersionInfo("- WAT26392 Erzeugen von POUs",

                                               "- WAT26392 Create POUs",

                                               "AB",
                                               "V1.0.3.0",
                                               DateTime.Parse("06.07.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));

            // Number "5", ends at index 15; three lines in each language.
            ChangelogList.Add(new CVersionInfo("- WAT26396 IEC60870 CSV Ex-/Import" +
                                               "\n- WAT26395 DNP3 CSV Ex-/Import" +
                                               "\n- WAT26570 Änderung des 'Neues Telegramm' Typs",

                                               "- WAT26396 IEC60870 CSV Ex-/Import" +
                                               "\n- WAT26395 DNP3 CSV Ex-/Import" +
                                               "\n- WAT26570 Change of the 'New telegram' type",

                                               "AB",
                                               "V1.0.4.0",
                                               DateTime.Parse("13.07.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));


            // Number "6", ends at index 14; three lines in each language.
            ChangelogList.Add(new CVersionInfo("- WAT26569 Uhrzeit" +
                                               "\n- WAT26890 IEE754 Auswahl" +
                                               "\n- WAT26930 UI Verbesserungen",

                                               "- WAT26569 Clock" +
                                               "\n- WAT26890 IEE754 Choice" +
                                               "\n- WAT26930 UI Improvements",

                                               "AB",
                                               "V1.0.5.0",
                                               DateTime.Parse("17.08.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));


            // Number "7", ends at index 13; two lines in each language.
            ChangelogList.Add(new CVersionInfo("- WAT27055 Bibliothek hinzufügen" +
                                               "\n- WAT26932 UI Verbesserungen (Icons)",

                                               "- WAT27055 Add Library" +
                                               "\n- WAT26932 UI Improvements (Icons)",

                                               "AB",
                                               "V1.0.6.0",
                                               DateTime.Parse("27.08.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));


            // Number "8", ends at index 12; four lines in each language.
            ChangelogList.Add(new CVersionInfo("- WAT27121/27118 ASDU-Adresse" +
                                               "\n- WAT26145 Absturz" +
                                               "\n- WAT27033 Lokale Variablen" +
                                               "\n- WAT27056 Input Assistent",

                                               "- WAT27121/27118 ASDU-address" +
                                               "\n- WAT26145 Crash" +
                                               "\n- WAT27033 local variables" +
                                               "\n- WAT27056 Input Assistent",

                                               "AB",
                                               "V1.0.7.0",
                                               DateTime.Parse("07.09.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));


            // Number "9", ends at index 11; two lines in each language, and the differing
            // indentation of the continuation line has no effect on the joined text.
            ChangelogList.Add(new CVersionInfo("- WAT27073 Vereinheitlichung der Objekteinstellungen " +
                                             "\n- WAT27345 Speichern des Projektes",

                                               "- WAT27073 Unification of object settings" +
                                               "\n- WAT27345 Save the project",

                                               "AB",
                                               "V1.0.7.1",
                                               DateTime.Parse("12.09.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));


            // Number "10", ends at index 10, the only row whose position is unchanged by the
            // reversal; seven lines in each language.
            ChangelogList.Add(new CVersionInfo("- WAT26798 Vereinfachung Inbetriebnahme" +
                                               "\n- WAT27376 Bugfix IO Mapping" +
                                               "\n- WAT26366 Negierung von DO Signalen" +
                                               "\n- WAT26365 Negierung von DI Signalen" +
                                               "\n- WAT27359 Kommentar '_'" +
                                               "\n- WAT27367 T1-T3" +
                                               "\n- WAT26308 Variablennamen",

                                               "- WAT26798 Simplification commissioning" +
                                               "\n- WAT27376 Bugfix IO Mapping" +
                                               "\n- WAT26366 Negate of DO signals" +
                                               "\n- WAT26365 Negate of DI signals" +
                                               "\n- WAT27359 Comment '_'" +
                                               "\n- WAT27367 T1-T3" +
                                               "\n- WAT26308 Variable names",

                                               "AB",
                                               "V1.0.8.0",
                                               DateTime.Parse("28.09.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));



            // Number "11", ends at index 9; thirteen lines in each language.
            ChangelogList.Add(new CVersionInfo("- WAT26338 Signalvorverarbeitung" +
                                               "\n- WAT27353 DNP3 Objektbeschreibung" +
                                               "\n- WAT27352 KBUS Zugriff" +
                                               "\n- WAT27469 Plausibilitätsprüfung" +
                                               "\n- WAT27471 CSV" +
                                               "\n- WAT27403 Objekte löschen" +
                                               "\n- WAT27512 Neue Nachricht" +
                                               "\n- WAT27497 IEC 60870 VTI" +
                                               "\n- WAT27513 IEC 60870 BSI" +
                                               "\n- WAT27514 IEC 60870 OV" +
                                               "\n- WAT27514 IEC 60870 IT" +
                                               "\n- WAT25899 Meldungen" +
                                               "\n- WAT26302 DNP3 CNT",

                                               "- WAT26338 Signal pre process" +
                                               "\n- WAT27353 DNP3 Object description" +
                                               "\n- WAT27352 KBUS Access" +
                                               "\n- WAT27497 IEC 60870 VTI" +
                                               "\n- WAT27469 plausibility check" +
                                               "\n- WAT27471 CSV" +
                                               "\n- WAT27403 Delete objects" +
                                               "\n- WAT27512 New message" +
                                               "\n- WAT27513 IEC 60870 BSI" +
                                               "\n- WAT27514 IEC 60870 OV" +
                                               "\n- WAT27514 IEC 60870 IT" +
                                               "\n- WAT25899 Messages" +
                                               "\n- WAT26302 DNP3 CNT",

                                               "AB",
                                               "V1.0.8.1",
                                               DateTime.Parse("11.10.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));


            // Number "12", ends at index 8; four lines in each language.
            ChangelogList.Add(new CVersionInfo("- WAT27351 EA Update Feature" +
                                               "\n- WAT27575 IP Adresse" +
                                               "\n- WAT27579 Wizard" +
                                               "\n- WAT27578 Wizard 'Neues Passwort'",

                                               "- WAT27351 EA Update Feature" +
                                               "\n- WAT27575 IP address" +
                                               "\n- WAT27579 Wizard" +
                                               "\n- WAT27578 Wizard 'New Password'",

                                               "AB",
                                               "V1.0.9.0",
                                               DateTime.Parse("19.10.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));


            // Number "13", ends at index 7; three lines in each language, and the extra blank line
            // before the author argument is only layout.
            ChangelogList.Add(new CVersionInfo("- WAT27520 Sortieren" +
                                               "\n- WAT27472 Button für Überprüfung / Sortierung" +
                                               "\n- WAT27462 Signalvorverarbeitung",

                                               "- WAT27520 Sorting" +
                                               "\n- WAT27472 Button for verification / sorting" +
                                               "\n- WAT27462 signal preprocessing",


                                               "AB",
                                               "V1.0.10.0",
                                               DateTime.Parse("29.10.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));


            // Number "14", ends at index 6; thirteen lines in each language.
            ChangelogList.Add(new CVersionInfo("- WAT27582 Ribbon Text" +
                                               "\n- WAT27600 Wizard Device Bugfix" +
                                               "\n- WAT27601 Wizard Firmware Bugfix" +
                                               "\n- WAT27602 Wizard Sequence" +
                                               "\n- WAT27611 Signalvorverarbeitung" +
                                               "\n- WAT27613 Signalvorverarbeitung ungültige Eingaben" +
                                               "\n- WAT27614 Signalvorverarbeitung Real" +
                                               "\n- WAT27616 Signalvorverarbeitung Max" +
                                               "\n- WAT27594 Download als 'admin'" +
                                               "\n- WAT27759 DNP3 Index" +
                                               "\n- WAT27761 DNP3 Event-Hysterese" +
                                               "\n- WAT27793 DNP3 Keep-Alive" +
                                               "\n- WAT27773 DNP3 Counter 16/32Bit",

                                               "- WAT27582 Ribbon Text" +
                                               "\n- WAT27600 Wizard Bugfix" +
                                               "\n- WAT27601 Wizard Firmware Bugfix" +
                                               "\n- WAT27602 Wizard Sequence" +
                                               "\n- WAT27611 Signal preprocess" +
                                               "\n- WAT27613 Signal preprocess invalid inputs" +
                                               "\n- WAT27614 Signal preprocess Real" +
                                               "\n- WAT27616 Signal preprocess Max" +
                                               "\n- WAT27594 Download as 'admin'" +
                                               "\n- WAT27759 DNP3 Index" +
                                               "\n- WAT27761 DNP3 Event-hysteresis" +
                                               "\n- WAT27793 DNP3 Keep-Alive" +
                                               "\n- WAT27773 DNP3 Counter 16/32Bit",

                                               "AB",
                                               "V1.0.10.1",
                                               DateTime.Parse("09.11.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));


            // Number "15", ends at index 5; four lines in each language.
            ChangelogList.Add(new CVersionInfo("- WAT27796 Default Fenster Layout" +
                                               "\n- WAT27780 Real Eingaben" +
                                               "\n- WAT27620 Signal Verbindungen" +
                                               "\n- WAT27797 Zyklisches versenden von Datenpunkten",

                                               "- WAT27796 Default Window layout" +
                                               "\n- WAT27780 Real Inputs" +
                                               "\n- WAT27620 Signal links" +
                                               "\n- WAT27797 Cyclic sending of data points",

                                               "AB",
                                               "V1.0.11.0",
                                               DateTime.Parse("21.11.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));


            // Number "16", ends at index 4; four lines in each language.
            ChangelogList.Add(new CVersionInfo("- WAT27890 Disable der Benennung von Variablen bei Ausgängen in EA-Mapping View" +
                                               "\n- WAT27495 Variablen mit Punkt" +
                                               "\n- WAT27957 Lokale Variablen" +
                                               "\n- WAT27524 e!Cockpit Login",

                                               "- WAT27890 Disable of naming variables on outputs in EA Mapping View" +
                                               "\n- WAT27495 Variables with point" +
                                               "\n- WAT27957 local variables" +
                                               "\n- WAT27524 e!Cockpit Login",

                                               "AB",
                                               "V1.0.11.1",
                                               DateTime.Parse("30.11.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));


            // Number "17", ends at index 3; eight lines in each language.
            ChangelogList.Add(new CVersionInfo("- WAT27782 DNP3 Hysterese" +
                                               "\n- WAT27780 Real Eingaben" +
                                               "\n- WAT25913 DNP3 Device Profile" +
                                               "\n- WAT27414 Übertragungsintervall" +
                                               "\n- WAT27582 Übersetzung" +
                                               "\n- WAT27793 DNP3 Keep-Alive" +
                                               "\n- WAT27469 Plausibilitätsprüfung" +
                                               "\n- WAT27524 e!Cockpit Login",

                                               "- WAT27782 DNP3 hysteresis" +
                                               "\n- WAT27780 Real Inputs" +
                                               "\n- WAT25913 DNP3 Device Profile" +
                                               "\n- WAT27414 Transmission interval" +
                                               "\n- WAT27582 Translation" +
                                               "\n- WAT27793 DNP3 Keep-Alive" +
                                               "\n- WAT27469 Plausibilitätsprüfung" +
                                               "\n- WAT27524 e!Cockpit Login",

                                               "AB",
                                               "V1.0.12.0",
                                               DateTime.Parse("19.12.2018", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));


            // Number "18", ends at index 2; seven lines in each language.
            ChangelogList.Add(new CVersionInfo("- WAT28187 Variablen Namen" +
                                               "\n- WAT28052 e!Cockpit Exception beim Löschen" +
                                               "\n- WAT28188 e!Cockpit Ribbon Collapsible" +
                                               "\n- WAT28192 Meldung bei abweichender Modulkonfiguration" +
                                               "\n- WAT28372 SQLite Fehlermeldung" +
                                               "\n- WAT28394 e!Cockpit DNP3 Prüfung" +
                                               "\n- WAT28382 Event-Hysterese Real",

                                               "- WAT28187 Variable names" +
                                               "\n- WAT28052 e!Cockpit Exception when deleteing" +
                                               "\n- WAT28188 e!Cockpit Ribbon Collapsible" +
                                               "\n- WAT28192 Message in case of deviating module configuration" +
                                               "\n- WAT28372 SQLite Error message" +
                                               "\n- WAT28394 e!Cockpit DNP3 test" +
                                               "\n- WAT28382 Event-Hysterese Real",

                                               "AB",
                                               "V1.0.13.0",
                                               DateTime.Parse("24.01.2019", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));



            // Number "19", ends at index 1; a single line in each language.
            ChangelogList.Add(new CVersionInfo("- WAT28632 Firmware Auswahl bei Bootprojekt Installation",
                                               "- WAT28632 Firmware selection during boot project installation",

                                               "AB",
                                               "V1.0.13.1",
                                               DateTime.Parse("04.02.2019", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));



            // Newest release, added last, so it gets Number "20" and ends at index 0, the first
            // row shown. A new release has to be appended after this call so that it gets the next
            // number and moves to the top; inserting it anywhere earlier renumbers every entry
            // that follows it.
            ChangelogList.Add(new CVersionInfo("- WAT29070 Download von Webvisu Dateien",
                                               "- WAT29070 Download of Webvisu Files",

                                               "AB",
                                               "V1.0.13.2",
                                               DateTime.Parse("12.03.2019", new CultureInfo("de-De")).ToString("yyyy-MM-dd")));




            // Reverses the list in place by moving the current last item to position i on each
            // pass. With rows A, B, C: i=0 gives C, A, B; i=1 gives C, B, A; i=2 moves the last
            // item onto itself. Count stays the same throughout, so the loop runs exactly once per
            // row.
            for (int i = 0; i < ChangelogList.Count; i++)//Move to right location!
            {
                    ChangelogList.Move(ChangelogList.Count-1,i);      
            }


        }

        /// <summary>
        /// Shows the third-party software window modally, owned by the window passed as the command
        /// parameter; a non-null parameter that is not a Window makes the cast throw.
        /// </summary>
        private void ThirdPartySoftware(object obj)
        {
            WindowThirdPartySoftware wndThirdPartySoftware = new WindowThirdPartySoftware();
            wndThirdPartySoftware.Owner = (Window)obj;
            wndThirdPartySoftware.ShowDialog();
        }
    }
}
