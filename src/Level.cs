/*
 * Loads a level from an encrypted XML file into a board file name, a wave interval, path names and
 * Wave objects. The constructor joins folder and file name directly, so folder must end with a
 * path separator. loadLevel decrypts the whole file into memory, then walks the XML in one forward
 * pass that expects a fixed element order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Microsoft.Xna.Framework;

namespace Spoids
{
    class Level
    {
        public string boardFile;
        public List<string> paths;
        public List<Wave> waves;
        public string folder;
        public int timeBetweenWaves;

        public Level(string folder, string file)
        {
            paths = new List<string>();
            waves = new List<Wave>();

            this.folder = folder;

            loadLevel(folder + file);
        }

        private void loadLevel(string xmlFile)
        {
            Stream readerStream = new FileStream(xmlFile, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(readerStream);

            byte[] encryptedBytes = reader.ReadBytes((int)reader.BaseStream.Length);
            // The whole file is decrypted through DataProtection with fixed password and salt
            // strings; the result must be the XML the reader below expects.
            byte[] decryptedBytes = DataProtection.DecryptBytes(encryptedBytes, "LEVEL_FILE_PASSWORD", "LEVEL_FILE_SALT");
            reader.Close();
            readerStream.Close();

            readerStream = new MemoryStream(decryptedBytes, 0, decryptedBytes.Length);
            XmlReader xmlFileReader = XmlReader.Create(readerStream);

            while (xmlFileReader.Read())
            {
                if (xmlFileReader.Name == "Level")
                {
                    break;
                }
            }


            xmlFileReader.Read();

            // Each ReadElementContentAs call consumes one element and leaves the reader on the
            // next node, so the board file and wave interval must come first, in this order.
            boardFile = xmlFileReader.ReadElementContentAsString();

            timeBetweenWaves = xmlFileReader.ReadElementContentAsInt();

            // Collects the text of every Path element and skips any other node, until the Waves
            // element is reached.
            while (true)
            {

                if (xmlFileReader.Name == "Path")
                {
                    paths.Add(xmlFileReader.ReadElementContentAsString());
                }
                else if (xmlFileReader.Name == "Waves")
                {
                    break;
                }
                else
                {
                    xmlFileReader.Read();
                }
            }


            //next node should be Wave
            xmlFileReader.Read();
            //read the first wave
            while (true)
            {
                if (xmlFileReader.Name == "Wave")
                {
                    // The set attribute is read while the reader still sits on the Wave start tag,
                    // before Read moves into its children.
                    String waveSet = xmlFileReader.GetAttribute("set");
                    // Child elements are read in a fixed order: wave number, type, initial delay,
                    // health, count, delay between enemies, path name.
                    xmlFileReader.Read();
                    int waveNumber = xmlFileReader.ReadElementContentAsInt();
                    String type = xmlFileReader.ReadElementContentAsString();
                    int initialDelay = xmlFileReader.ReadElementContentAsInt();
                    int health = xmlFileReader.ReadElementContentAsInt();
                    int numberOfEnemies = xmlFileReader.ReadElementContentAsInt();
                    int delayInbetweenEnemies = xmlFileReader.ReadElementContentAsInt();
                    string path = xmlFileReader.ReadElementContentAsString();
                    waves.Add(new Wave(path, type, health, numberOfEnemies, waveNumber, delayInbetweenEnemies, initialDelay, waveSet));
                    xmlFileReader.Read();
                }
                else if (xmlFileReader.Name == "Level")
                {
                    // The Level start tag was passed earlier, so this match is the closing tag and
                    // ends parsing.
                    break;
                }
                else
                {
                    xmlFileReader.Read();
                }
            }

            xmlFileReader.Close();
            readerStream.Close();
        }
    }
}
