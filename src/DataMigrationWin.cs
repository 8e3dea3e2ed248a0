// SKELETON
using System.Windows.Forms;

namespace Spoids
{
    class DataMigrationWin : Form
    {
        public void ShowDialog(bool oldSettingsExist, bool oldDataExists) { }
    }
}
