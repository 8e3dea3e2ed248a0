using System.Windows.Forms;

/// <summary>
/// Progress form shown while DllCheck looks for the media player libraries. A full bar ends the
/// wait for the tool, so Maximum over Step sets that timeout: 60000 single steps at five a millisecond or
/// slower outlast the check's own 11 s wait for its tool.
/// </summary>
class DLLVerificationWin : Form
{
    public ProgressBar progressBar;

    public DLLVerificationWin()
    {
        progressBar = new ProgressBar();
        progressBar.Maximum = 60000;
        progressBar.Step = 1;
    }
}
