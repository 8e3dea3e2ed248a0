/*
 * Keeps the player's settings as static fields with defaults. load copies values from an XML file
 * into them, and save writes all eight back as child elements of a Settings root.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Spoids
{
    /// <summary>
    /// Player settings, kept in settings.xml in the save folder: read at start, written when a
    /// setting changes. A missing or unreadable file leaves the defaults.
    /// </summary>
    static class GameSettings
    {
        public static float soundVolume = 1f;
        public static float musicVolume = 1f;
        public static bool vibration = true;
        public static bool tileSkip = false;
        public static bool isFullscreen = false;
        public static int windowWidth = 1280;
        public static int windowHeight = 720;
        /// <summary>
        /// Never 0: the coordinate range is divided by it.
        /// </summary>
        public static float screenZoom = 1f;

        static string fileName()
        {
            // This is the folder under the user's documents folder that DataMigrationWin creates.
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/My Games/Spoids/settings.xml";
        }

        public static void load()
        {
            // Fields are assigned in order, and a missing element makes its cast throw. A file
            // lacking a later element, or holding a value that won't parse, keeps the values read
            // before the failure and the defaults for the rest.
            try
            {
                XElement s = XElement.Load(fileName());
                soundVolume = (float)s.Element("soundVolume");
                musicVolume = (float)s.Element("musicVolume");
                vibration = (bool)s.Element("vibration");
                tileSkip = (bool)s.Element("tileSkip");
                isFullscreen = (bool)s.Element("isFullscreen");
                windowWidth = (int)s.Element("windowWidth");
                windowHeight = (int)s.Element("windowHeight");
                screenZoom = (float)s.Element("screenZoom");
            }
            catch (Exception)
            {
            }
        }

        public static void save()
        {
            // This overwrites the whole file. Nothing here catches exceptions, so a failed write
            // reaches the caller, and the file's folder must already exist.
            new XElement("Settings",
                new XElement("soundVolume", soundVolume),
                new XElement("musicVolume", musicVolume),
                new XElement("vibration", vibration),
                new XElement("tileSkip", tileSkip),
                new XElement("isFullscreen", isFullscreen),
                new XElement("windowWidth", windowWidth),
                new XElement("windowHeight", windowHeight),
                new XElement("screenZoom", screenZoom)).Save(fileName());
        }
    }
}
