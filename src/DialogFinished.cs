// Told by the dialog box when the last line of its dialog is done.
public interface DialogFinished
{
    void DialogFinished();
}
