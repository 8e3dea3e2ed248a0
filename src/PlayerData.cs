/*
 * Keeps per-level save records in a static list of nine LevelSaveInfo entries and moves them to
 * and from an encrypted XML file on a background thread. loadPlayerData and savePlayerData each
 * start a new thread stored in workThread. Callers poll isDataProcessingComplete before reading
 * the list, since loading replaces it. A missing file, or one that throws while being read or
 * parsed, yields default records with only the first level unlocked.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Spoids
{
    //used for xml serializer
    public class LevelSaveInfo
    {
        /// <summary>
        /// Readable names for the bool states: levelState uses UNLOCKED and LOCKED, and the three
        /// message states use OPENED and UNOPENED.
        /// </summary>
        public static readonly bool UNLOCKED = true;
        public static readonly bool LOCKED = false;
        public static readonly bool OPENED = true;
        public static readonly bool UNOPENED = false;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor. On load it builds each record
        /// with these defaults, then fills in the fields found in the file.
        /// </summary>
        public LevelSaveInfo()
        {
            levelState = LOCKED;
            highscore = 0;
            maxWaveReached = 0;

            missionMsgState = UNOPENED;
            replyMsgState = UNOPENED;
            gameInfoMsgState = UNOPENED;

            levelComplete = false;
            
            medal = MedalType.NONE;

            // Dates are stored as char arrays of today's short date text, so their format follows
            // the current culture.
            missionDate = DateTime.Today.ToShortDateString().ToCharArray();
            replyDate = DateTime.Today.ToShortDateString().ToCharArray();
            gameinfoDate = DateTime.Today.ToShortDateString().ToCharArray();
        }

        public bool levelState;
        public uint highscore;
        public uint maxWaveReached;

        public bool replyMsgState;
        public bool gameInfoMsgState;
        public bool missionMsgState;

        public bool levelComplete;

        public MedalType medal;

        public char[] missionDate;
        public char[] replyDate;
        public char[] gameinfoDate;
    }

    static class PlayerData
    {
        static readonly string saveFileName = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/My Games/Spoids/" + "playerData.spdsav";

        private static List<LevelSaveInfo> dataList = new List<LevelSaveInfo>(9);//8 levels, 1 infintie mode
        private static Thread workThread;

        public static bool newGame = true;
        public static bool lastLevelComplete = false;
        public static bool infiniteModeUnlocked = false;
        private static bool forceNewGame = false;

        public static LevelSaveInfo getLevelScoreData(int levelIndex)
        {
            return dataList[levelIndex];
        }

        public static void setLevelScoreData(int levelIndex, LevelSaveInfo data)
        {
            dataList[levelIndex] = data;
        }

        /// <summary>
        /// Checks one level only and also stores the result in infiniteModeUnlocked. Level index 7
        /// needs BRONZE or better and every other level needs SILVER or better, going by the
        /// ordering of the MedalType values.
        /// </summary>
        public static bool checkIfUnlimitedModeUnlocked(int levelIndex)
        {
            infiniteModeUnlocked = true;

            if (levelIndex == 7)
            {
                if (dataList[levelIndex].medal < MedalType.BRONZE)
                {
                    infiniteModeUnlocked = false;
                }
            }
            else
            {
                if (dataList[levelIndex].medal < MedalType.SILVER)
                {
                    infiniteModeUnlocked = false;
                }
            }

            return infiniteModeUnlocked;
        }

        public static void loadPlayerData()
        {
            workThread = new Thread(new ThreadStart(loadPlayerDataThreadFunction));
            workThread.IsBackground = true;
            workThread.Start();
        }

        public static void savePlayerData()
        {
            workThread = new Thread(new ThreadStart(savePlayerDataThreadFunction));
            // A background thread does not keep the process alive, so a save still running when
            // the program exits can be cut off.
            workThread.IsBackground = true;
            workThread.Start();
        }

        public static bool isDataProcessingComplete()
        {
            // Each load or save replaces workThread, so this tracks only the most recent one. It
            // must not be called before either has started, because workThread starts out null.
            return !workThread.IsAlive;
        }

        private static void loadPlayerDataThreadFunction()
        {
            //deliveryday
            char[] deliveryDate = DateTime.Today.AddYears(528).ToShortDateString().ToCharArray();

            if (forceNewGame == false)
            {
                try
                {
                    if (File.Exists(saveFileName))
                    {
                        //open the file to read from.
                        Stream s = new FileStream(saveFileName, FileMode.Open, FileAccess.Read);
                        // Disposing the reader closes the file, also when reading throws.
                        using BinaryReader reader = new BinaryReader(s);
                        // The whole file is read in one call and passed to
                        // DataProtection.DecryptBytes. Any exception thrown in this block goes to
                        // the catch and then to the default records.
                        byte[] data = DataProtection.DecryptBytes(reader.ReadBytes((int)reader.BaseStream.Length), "SAVE_DATA_PASSWORD_PLACEHOLDER", "SAVE_DATA_SALT_PLACEHOLDER");
                        reader.Close();

                        //open the data protection stream
                        s.Close();
                        s = new MemoryStream(data, 0, data.Length);

                        //define the serializer for loading the list
                        XmlSerializer xmls = new XmlSerializer(typeof(List<LevelSaveInfo>));
                        XmlReaderSettings settings = new XmlReaderSettings();
                        // DTDs are rejected and no resolver is set, so a file that carries a DTD
                        // fails to load and falls back to defaults.
                        settings.DtdProcessing = DtdProcessing.Prohibit;
                        settings.XmlResolver = null;
                        //load the list back from the stream
                        using (XmlReader xmlReader = XmlReader.Create(s, settings))
                        {
                            dataList = (List<LevelSaveInfo>)xmls.Deserialize(xmlReader);
                        }
                        s.Close();

                        newGame = false;
                        // The file must hold at least eight records; with fewer, this line throws
                        // and control passes to the catch.
                        lastLevelComplete = dataList[7].levelComplete;

                        //set the initial dates to the deliveryDate, in case a level is completed but missions aren't done.
                        for (int a = 0; a < 8; a++)
                        {
                            // Only the first eight records are touched: locked levels get
                            // deliveryDate, while unlocked ones keep their saved dates.
                            LevelSaveInfo newInfo = dataList[a];
                            if (newInfo.levelState == LevelSaveInfo.LOCKED)
                            {
                                newInfo.replyDate = deliveryDate;
                                newInfo.missionDate = deliveryDate;
                                newInfo.gameinfoDate = deliveryDate;
                            }
                        }

                        // Returns here so the default list below is built only when there is no
                        // file, forceNewGame is set, or loading threw.
                        return;
                    }
                }
                catch
                {
                    // The read failure is reported, then control drops through to building the
                    // defaults.
                    StorageErrorNotifications.add(StorageError.READ_ERROR);
                }
            }

            //populate the data list, set default data; a save that failed part way is dropped.
            dataList.Clear();
            for (int a = 0; a < 9; a++)
            {
                // All nine records share the one deliveryDate array, so changing its characters in
                // place changes the dates of every record.
                LevelSaveInfo newInfo = new LevelSaveInfo();
                if (a == 0)
                {
                    newInfo.levelState = LevelSaveInfo.UNLOCKED;
                }
                newInfo.replyDate = deliveryDate;
                newInfo.missionDate = deliveryDate;
                newInfo.gameinfoDate = deliveryDate;

                dataList.Add(newInfo);
            }
        }

        private static void savePlayerDataThreadFunction()
        {
            try
            {
                //setup the file stream with memory, this will be where the result of the serialized object can be stored
                Stream s = new MemoryStream();

                //define the serializer for saving the list
                XmlSerializer xmls = new XmlSerializer(typeof(List<LevelSaveInfo>));
                xmls.Serialize(s, dataList);

                //grab the data from the stream and store it in an array
                s.Position = 0;
                // Serialize leaves the stream position at the end; rewinding it first lets
                // ReadBytes read the whole stream instead of nothing.
                BinaryReader reader = new BinaryReader(s);
                byte[] data = DataProtection.EncryptBytes(reader.ReadBytes((int)s.Length), "SAVE_DATA_PASSWORD_PLACEHOLDER", "SAVE_DATA_SALT_PLACEHOLDER");
                reader.Close();
                s.Close();

                //setup the new stream to be the file it's being saved to; using closes it on failure too
                using (s = new FileStream(saveFileName, FileMode.Create, FileAccess.Write))
                {
                    //write the array to the file.
                    s.Write(data, 0, data.Length);
                }
            }
            catch
            {
                // Any exception from serializing, encrypting or writing, such as a missing save
                // folder when the file is created, is reported as WRITE_ERROR.
                StorageErrorNotifications.add(StorageError.WRITE_ERROR);
            }
        }
    }
}
