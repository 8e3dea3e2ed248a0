using System;
using System.IO;
using System.Windows.Forms;

namespace Spoids
{
    /// <summary>
    /// Moves the settings and save files that older versions kept beside the game into the save
    /// folder, which it creates.
    /// </summary>
    class DataMigrationWin : Form
    {
        public void ShowDialog(bool oldSettingsExist, bool oldDataExists)
        {
            string saveFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/My Games/Spoids/";
            Directory.CreateDirectory(saveFolder);
            if (oldSettingsExist)
                File.Move("settings.xml", saveFolder + "settings.xml");
            if (oldDataExists)
                File.Move("playerData.spdsav", saveFolder + "playerData.spdsav");
            base.ShowDialog();
        }
    }
}
