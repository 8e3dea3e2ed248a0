// SKELETON
using System.Windows.Forms;

class DLLVerificationWin : Form
{
    public ProgressBar progressBar = new ProgressBar();
}
