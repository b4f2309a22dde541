/*
 * Shows a fixed-size wait dialog with a centered message above an image and a wait cursor while it
 * is open. The two-argument constructor pads and validates the message, builds the controls and
 * sets the title. The three-argument constructor runs that first, then starts a timer whose tick
 * closes the form; the timer is disposed with the form.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace xCore.Forms;

public partial class FrmWait : System.Windows.Forms.Form
{
    private readonly System.Windows.Forms.Timer AutoCloseTimer;

    public FrmWait(string title, string message)
    {
        Load += WaitForm_Load;
        Closed += WaitForm_Close;
        // Pad the message to three lines; more than one new-line (\r\n) is rejected
        switch (solvodexCore.InStrCount(message, "\r\n"))
        {
            case 0:
                {
                    // A message with no break, such as "Saving", gets two leading breaks so its
                    // text sits on the label's third line.
                    message = string.Format("{0}{1}{2}", "\r\n", "\r\n", message);
                    break;
                }
            case 1:
                {
                    // A message such as "Saving\r\nfiles" gets one leading break, so it also fills
                    // three lines.
                    message = string.Format("{0}{1}", "\r\n", message);
                    break;
                }
            default:
                {
                    throw new InvalidValueException("Invalid: Message cannot contain more than 2 lines");
                }
        }

        InitializeComponent();
        Text = title;
        StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        MessageLbl.Text = message;
    }

    /// <summary>
    /// timeToShow is the timer Interval in milliseconds; Windows Forms rejects values below 1. With
    /// the two-argument constructor, AutoCloseTimer stays null.
    /// </summary>
    public FrmWait(string title, string message, int timeToShow) : this(title, message)
    {
        // Make timer
        AutoCloseTimer = new System.Windows.Forms.Timer() { Interval = timeToShow };
        // Initialize tick delegate
        AutoCloseTimer.Tick += (_, _) => Close();
        // Start timer
        AutoCloseTimer.Start();
    }

    private void WaitForm_Load(object sender, EventArgs e)
    {
        try
        {
            Cursor = System.Windows.Forms.Cursors.WaitCursor;
        }
        catch (Exception ex)
        {
            modLogger.Logger.LogException_LogOnly(ex, "WaitForm_Load");
        }
    }

    private void WaitForm_Close(object sender, EventArgs e)
    {
        // Puts back the default cursor that the Load handler replaced.
        Cursor = System.Windows.Forms.Cursors.Default;
    }
}
