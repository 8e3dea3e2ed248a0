/*
 * Reads an encrypted data file for each named sprite sheet, decrypts it into XML listing the
 * images packed on that sheet, and registers each image's name, pixel size and UV rectangle
 * against the sheet's texture. The sheet names and the per-sheet image lists are static and share
 * one index per sheet, and everything loads in a single pass.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

namespace Spoids
{
    /// <summary>
    /// Loads every sprite sheet's encrypted data file and registers the
    /// images it describes, so they can later be looked up by name.
    /// 
    /// As a draw back all sheet names are hard coded.
    /// </summary>
    class SpriteSheetLoader
    {
        #region Fields

        /// <summary>
        /// Each name is used twice: as the prefix of its data file (name plus "Data.xml") and as
        /// the texture asset under Images.
        /// </summary>
        private static List<string> spriteSheets = new List<string>(17)
            {
            "menuElements",
            "backgroundElements",
            "uiElements",
            "boardEntities",
            "medalElements",
            "planetElements",
            "levelSelectionElements",
            "aleonLarge",
            "poltorLarge",
            "onoriLarge",
            "ceressLarge",
            "phychaLarge",
            "sasuvaLarge",
            "strodarLarge",
            "estonLarge",
            "kalorLarge",
            "ardosLarge"
            };

        /// <summary>
        /// Index i holds the deserialized images of spriteSheets[i].
        /// </summary>
        private static List<List<SpriteSheetImage>> xmlData = new List<List<SpriteSheetImage>>(17);

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Load all the spriteSheet files & their data.
        /// </summary>
        public static void loadSheetsAndData()
        {
            for (int i = 0; i < spriteSheets.Count; ++i)
            {
                // Adding first makes index i exist so it can be assigned below, which assumes
                // xmlData starts empty, as on a first call.
                xmlData.Add(new List<SpriteSheetImage>());

                string spriteSheetFile = spriteSheets[i];

                System.IO.Stream dictionaryReader = new System.IO.FileStream("Content/Images/" + spriteSheetFile + "Data.xml", System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader readBuffer = new System.IO.BinaryReader(dictionaryReader);

                // The whole file is read into memory and decrypted before both file handles are
                // closed.
                byte[] plaintextBuffer = DataProtection.DecryptBytes(readBuffer.ReadBytes((int)readBuffer.BaseStream.Length), "SpoidsPlayerDateCypher", "incogneto");
                readBuffer.Close();
                dictionaryReader.Close();

                // The plaintext is wrapped in a stream because the serializer reads only from a
                // stream.
                dictionaryReader = new System.IO.MemoryStream(
                plaintextBuffer, 0, plaintextBuffer.Length);

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<SpriteSheetImage>));
                xmlData[i] = (List<SpriteSheetImage>)xmlSerializer.Deserialize(dictionaryReader);

                for (int j = 0; j < xmlData[i].Count; ++j)
                {
                    SpriteSheetImage image = xmlData[i][j];
                    // Every image on a sheet shares that sheet's texture and differs only in its
                    // UV rectangle and pixel size.
                    Image.loadImageInfo(image.name, "Images/" + spriteSheetFile, image.pixelSize, image.uvUpperLeft, image.uvSize);
                }

                dictionaryReader.Close();
            }
        }

        #endregion
    }
}
