/*
 * Builds a CMapping from a semicolon-separated module list. Read clears the mapping, creates the
 * local module, skips two header lines and turns each row of at least seven cells into a CModule.
 * GetAddressValue parses the row's start input and output addresses, and the module type is
 * derived from them. CreateSingnals and AddSignal then add the module with one signal per channel
 * at consecutive addresses. Rows marked FUNCTIONAL instead take their signals from the rows that
 * follow with an empty first cell, read by Create_FunctionalSignal through CMyStreamReader's
 * look-ahead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using TelecontrolCore.Data.Mapping.Objects;
using TelecontrolCore.Data.Status;
using System.Windows;

namespace TelecontrolCore.Data.Mapping.Read
{
    class CReadFromCSV
    {
        /// <summary>
        /// Target that all the add steps write to; Read replaces it with the list passed in.
        /// </summary>
        private CMapping _cMappingList= new CMapping();

        public bool Read(System.IO.Stream stStream, TelecontrolCore.Data.Status.IStatusLogging itfStatus, CMapping cMappingList)
        {
            _cMappingList = cMappingList;
            cMappingList.Clear();
            cMappingList.Create_LocalModule();

            try
            {
                // Rewinds so the whole stream is read from the start; this needs a seekable
                // stream.
                stStream.Position = 0;
                CMyStreamReader StreamReader = new CMyStreamReader(stStream);
                // The first two lines are headers and are discarded.
                StreamReader.ReadLine();
                StreamReader.ReadLine();
                while (!StreamReader.EndOfStream)
                {
                    string sRow = StreamReader.ReadLine();
                    // Cells used: 0 slot, 1 order name, 2 channel count or the FUNCTIONAL marker,
                    // 5 input address, 6 output address. Rows with fewer than seven cells are
                    // skipped.
                    List<string> lRowList = sRow.Split(';').ToList();
                    if (lRowList.Count >= 7)
                    {
                        CModule cModule = new CModule();
                        cModule.Slot = GetSlot(lRowList[0]);
                        cModule.Name = lRowList[1].Replace(" ", "");
                        int iChannels = 0;
                        // A non-numeric channel cell, as in FUNCTIONAL rows, leaves Channels
                        // unchanged.
                        if (int.TryParse(lRowList[2], out iChannels)) cModule.Channels = iChannels;
                        cModule.AddressIn = GetAddressValue(lRowList[5]);
                        cModule.AddressOut = GetAddressValue(lRowList[6]);


                        // The type is chosen in this order: FUNCTIONAL, names containing 75x-6, DI
                        // in with DO out, DI in, AI in, DO out, AO out, and otherwise None. So an
                        // AI input with a DO output becomes AI.
                        if (!string.IsNullOrEmpty(cModule.Name) && lRowList[2].ToUpper().Contains("FUNCTIONAL"))
                        {
                            cModule.SignalType = ENUM_SignalType.Special;
                            // The continuation rows are consumed here, so the while loop resumes
                            // at the next module row.
                            Create_FunctionalSignal(StreamReader, cModule);

                        }
                        else if (!string.IsNullOrEmpty(cModule.Name) && cModule.Name.Contains("75x-6"))
                        {
                            // Special modules from this branch are skipped by CreateSingnals and
                            // are therefore not added to the mapping at all.
                            cModule.SignalType = ENUM_SignalType.Special;
                        }
                        else if ((cModule.AddressIn != null) && (cModule.AddressOut != null) && (cModule.AddressIn.SignalType == ENUM_SignalType.DI)&&  (cModule.AddressOut.SignalType == ENUM_SignalType.DO))
                        {
                            cModule.SignalType = ENUM_SignalType.DIDO;
                        }  
                        else if ((cModule.AddressIn != null)  && (cModule.AddressIn.SignalType == ENUM_SignalType.DI) )
                        {
                            cModule.SignalType = ENUM_SignalType.DI;
                        }
                        else if ((cModule.AddressIn != null) && (cModule.AddressIn.SignalType == ENUM_SignalType.AI))
                        {
                            cModule.SignalType = ENUM_SignalType.AI;
                        }
                        else if ((cModule.AddressOut != null) && (cModule.AddressOut.SignalType == ENUM_SignalType.DO))
                        {
                            cModule.SignalType = ENUM_SignalType.DO;
                        }
                        else if ((cModule.AddressOut != null) && (cModule.AddressOut.SignalType == ENUM_SignalType.AO))
                        {
                            cModule.SignalType = ENUM_SignalType.AO;
                        }
                        else
                        {
                            cModule.SignalType = ENUM_SignalType.None;
                        }
                        CreateSingnals(cModule);
                  
                    }

                }
                CDataManager.AppProperties.MappingViewIx = CDataManager.AppProperties.MappingViewIx;
                return true;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Error while reading Mapping list: " + ex.Message, "Error", MessageBoxButton.OK,MessageBoxImage.Error);
            }
            
            return false;
        }

        /// <summary>
        /// Spaces and dashes are removed first, so a cell of only dashes counts as empty and gives
        /// null. Any result shorter than six characters also gives null. An unknown three-character
        /// prefix gives a CAddress whose SignalType is left as created.
        /// </summary>
        private CAddress GetAddressValue(string sCell)
        {
            CAddress cAddress = null;
            sCell = sCell.Replace(" ", string.Empty).Replace("-", string.Empty);
            if (string.IsNullOrEmpty(sCell))
            {
                cAddress = null;
            }
            else if (sCell.Length >= 6)
            {
                int iOffsetByte = 0;
                int iOffsetbit = 0;
                cAddress = new CAddress();
                string sAddressType = sCell.Substring(0, 3).ToUpper();
                switch (sAddressType)
                {
                    case "%IX":
                        // Only an exact length of 9 is parsed: three byte digits, one skipped
                        // separator, then two bit digits. For example, %IX002.03 gives byte 2, bit
                        // 3. Other lengths still set DI but leave byte and bit as created.
                        if(sCell.Length == 9)
                        {
                            int.TryParse(sCell.Substring(3, 3), out iOffsetByte);
                            int.TryParse(sCell.Substring(7, 2), out iOffsetbit);
                            cAddress.ByteAddress = iOffsetByte;
                            cAddress.BitAddress = iOffsetbit;
                        }
                        cAddress.SignalType = ENUM_SignalType.DI;
                        break;
                    case "%QX":
                        if(sCell.Length ==9 )
                        { 
                            int.TryParse(sCell.Substring(3, 3), out iOffsetByte);
                            int.TryParse(sCell.Substring(7, 2), out iOffsetbit);
                            cAddress.ByteAddress = iOffsetByte;
                            cAddress.BitAddress = iOffsetbit;
                        }
                        cAddress.SignalType = ENUM_SignalType.DO;
                        break;
                    case "%IW":
                    case "%QW":
                        // Reads the three digits after the prefix, so %IW010 gives byte 10; digits
                        // that don't parse give 0.
                        int.TryParse(sCell.Substring(3, 3), out iOffsetByte);
                        cAddress.ByteAddress = iOffsetByte;
                        if(sAddressType == "%IW")
                        {
                            cAddress.SignalType = ENUM_SignalType.AI;
                        }
                        else if (sAddressType == "%QW")
                        {
                            cAddress.SignalType = ENUM_SignalType.AO;
                        }
                        break;
                }
            }
            return cAddress;
        }
        /// <summary>
        /// FUNCTIONAL modules are Special and were already added by Create_FunctionalSignal, so
        /// this does not add them again.
        /// </summary>
        private void CreateSingnals(CModule cModule)
        {
            if ((!string.IsNullOrEmpty(cModule.Name))  && (cModule.SignalType != ENUM_SignalType.Special) && (cModule.SignalType != ENUM_SignalType.None))
            {
                _cMappingList.Add(Guid.Empty, cModule);

                if (cModule.AddressIn != null)
                {
                    AddSignal(cModule.AddressIn, cModule);
                }

                if (cModule.AddressOut != null)
                {
                    AddSignal(cModule.AddressOut, cModule);
                }

            }
        }

        private void AddSignal(CAddress cAddress, CModule cModule)
        {
            int iiByte = 0;
            int iiBit = 0;
            // One signal per channel; with Channels at zero or below, nothing is added.
            for (int i = 0; i < cModule.Channels; i++)
            {
                CSignal cSignal = new CSignal();
                cSignal.SignalType = cAddress.SignalType;
                switch (cAddress.SignalType)
                {
                    case ENUM_SignalType.DI:
                        // Bits run past the byte boundary. Starting at byte 2 bit 6, channel 3
                        // gives 6+3=9, so bit 9%8=1 in byte 2+1=3, giving address %IX3.01. The bit
                        // is padded to two digits and the byte is not.
                        iiBit = (i + cAddress.BitAddress) % 8;
                        iiByte = cAddress.ByteAddress + (int)Math.Floor(Convert.ToSingle(i + cAddress.BitAddress) / 8f);
                        cSignal.Address = "%IX" + iiByte.ToString() + "." + iiBit.ToString("D2");
                        cSignal.DataType = ENUM_DataType.BOOL;
                        cSignal.DataTypeDir = ENUM_DataTypeDir.I;
                        break;
                    case ENUM_SignalType.DO:
                        iiBit = (i + cAddress.BitAddress) % 8;
                        iiByte =  cAddress.ByteAddress  + (int) Math.Floor(Convert.ToSingle(i + cAddress.BitAddress)  / 8f);
                        cSignal.Address = "%QX" + iiByte.ToString() + "."+ iiBit.ToString("D2");
                        cSignal.DataType = ENUM_DataType.BOOL;
                        cSignal.DataTypeDir = ENUM_DataTypeDir.O;
                        break;
                    case ENUM_SignalType.AI:
                        // Analog channels take consecutive word numbers from the start; starting
                        // at 10, three channels give %IW10, %IW11 and %IW12.
                        cSignal.Address = "%IW" + (cAddress.ByteAddress + i).ToString();
                        cSignal.DataType = ENUM_DataType.INT;
                        cSignal.DataTypeDir = ENUM_DataTypeDir.I;
                        break;
                    case ENUM_SignalType.AO:
                        cSignal.Address = "%QW" + (cAddress.ByteAddress + i).ToString();
                        cSignal.DataType = ENUM_DataType.INT;
                        cSignal.DataTypeDir = ENUM_DataTypeDir.O;
                        break;
                    case ENUM_SignalType.Special:
                        cSignal.DataType = ENUM_DataType.None;
                        cSignal.DataTypeDir = ENUM_DataTypeDir.None;
                        break;
                    case ENUM_SignalType.None:
                    case ENUM_SignalType.Local:
                    default:
                        break;
                }
                cSignal.Name = cSignal.Address;
                _cMappingList.Add(cModule.ID, cSignal);
            }
        }
        /// <summary>
        /// A non-numeric slot cell gives slot 0.
        /// </summary>
        private int GetSlot(string sValue)
        {
            int iValue = 0;
            int.TryParse(sValue, out iValue);
            return iValue;
        }

        /// <summary>
        /// Adds the module at top level, then turns each following row with an empty first cell
        /// into a signal under it. A row with a non-empty first cell is only peeked at and left for
        /// Read's loop. Each continuation row needs at least seven cells: column 2 holds the
        /// variable, 3 the data type, 5 the input address and 6 the output address.
        /// </summary>
        private void Create_FunctionalSignal(CMyStreamReader srReader, CModule cModule)
        {
            _cMappingList.Add(Guid.Empty, cModule);
            while (!srReader.EndOfStream)
            {
                List<string> lRowList = srReader.PeekLine().Split(';').ToList();
                if (!string.IsNullOrEmpty(lRowList[0]))
                {
                    break;
                }
                
                lRowList = srReader.ReadLine().Split(';').ToList();
                CSignal cSignal = new CSignal();

                cSignal.Description = lRowList[2];
                
                cSignal.Variable = lRowList[2];

                ENUM_DataType eDataType = ENUM_DataType.None;
                // The type cell is upper-cased and matched against ENUM_DataType names; if it does
                // not parse, TryParse sets the enum's default value.
                Enum.TryParse <ENUM_DataType >(lRowList[3].ToUpper() , out eDataType);
                cSignal.DataType = eDataType;
                // A cell containing -- means there is no address on that side. The input side is
                // checked first, so a row with both addresses becomes an input. If both cells
                // contain --, the signal gets no address and no direction.
                if (!lRowList[5].Contains("--"))
                {
                    cSignal.Address = lRowList[5];
                    cSignal.DataTypeDir = ENUM_DataTypeDir.I;
                    if(eDataType == ENUM_DataType.BOOL)
                    {
                        cSignal.SignalType = ENUM_SignalType.DI;
                    }
                    else if (eDataType >= ENUM_DataType.INT && eDataType <= ENUM_DataType.SINT)
                    {
                        cSignal.SignalType = ENUM_SignalType.AI;
                    }
                }
                else if (!lRowList[6].Contains("--"))
                {
                    cSignal.Address = lRowList[6];
                    cSignal.DataTypeDir = ENUM_DataTypeDir.O;
                    if (eDataType == ENUM_DataType.BOOL)
                    {
                        cSignal.SignalType = ENUM_SignalType.DO;
                    }
                    else if (eDataType >= ENUM_DataType.INT && eDataType <= ENUM_DataType.SINT)
                    {
                        cSignal.SignalType = ENUM_SignalType.AO;
                    }
                }

                cSignal.Name = cSignal.Address;
                _cMappingList.Add(cModule.ID, cSignal);
            }
        }
    }
 }
