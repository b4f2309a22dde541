using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace xCore.Forms;

[DesignerGenerated]
public partial class FrmWait : System.Windows.Forms.Form
{
    //Form overrides dispose to clean up the component list.
    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing)
            {
                if (WaitingGif != null)
                {
                    if (WaitingGif.Image != null) WaitingGif.Image.Dispose();
                    WaitingGif.Image = null;
                    WaitingGif.Dispose();
                }

                components?.Dispose();
                AutoCloseTimer?.Dispose();
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    //Required by the Windows Form Designer
    private System.ComponentModel.IContainer components;
    // NOTE: The following procedure is required by the Windows Form Designer
    // It can be modified using the Windows Form Designer.
    // Do not modify it using the code editor.
    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmWait));
        MessageLbl = new System.Windows.Forms.Label();
        panel2 = new System.Windows.Forms.Panel();
        WaitingGif = new System.Windows.Forms.PictureBox();
        panel2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)WaitingGif).BeginInit();
        SuspendLayout();
        //
        //MessageLbl
        //
        MessageLbl.BackColor = System.Drawing.Color.White;
        MessageLbl.Dock = System.Windows.Forms.DockStyle.Top;
        MessageLbl.Font = new System.Drawing.Font("Calibri", 13F);
        MessageLbl.ForeColor = System.Drawing.SystemColors.ControlText;
        MessageLbl.Location = new System.Drawing.Point(0, 0);
        MessageLbl.Name = "MessageLbl";
        MessageLbl.Size = new System.Drawing.Size(372, 158);
        MessageLbl.TabIndex = 2;
        MessageLbl.Text = "Please Wait...";
        MessageLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        //
        //panel2
        //
        panel2.Controls.Add(WaitingGif);
        panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
        panel2.Location = new System.Drawing.Point(0, 77);
        panel2.Name = "panel2";
        panel2.Size = new System.Drawing.Size(372, 81);
        panel2.TabIndex = 3;
        //
        //WaitingGif
        //
        WaitingGif.BackColor = System.Drawing.Color.White;
        WaitingGif.Dock = System.Windows.Forms.DockStyle.Top;
        WaitingGif.Image = (System.Drawing.Image)resources.GetObject("WaitingGif.Image");
        WaitingGif.Location = new System.Drawing.Point(0, 0);
        WaitingGif.Name = "WaitingGif";
        WaitingGif.Size = new System.Drawing.Size(372, 81);
        WaitingGif.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        WaitingGif.TabIndex = 0;
        WaitingGif.TabStop = false;
        //
        //frmWait
        //
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        BackColor = System.Drawing.Color.White;
        ClientSize = new System.Drawing.Size(372, 158);
        Controls.Add(panel2);
        Controls.Add(MessageLbl);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "frmWait";
        StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)WaitingGif).EndInit();
        ResumeLayout(false);
    }

    private System.Windows.Forms.Label _MessageLbl;

    private System.Windows.Forms.Label MessageLbl
    {
        get => _MessageLbl;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _MessageLbl = value;
    }
    private System.Windows.Forms.Panel _panel2;

    private System.Windows.Forms.Panel panel2
    {
        get => _panel2;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _panel2 = value;
    }
    private System.Windows.Forms.PictureBox _WaitingGif;

    private System.Windows.Forms.PictureBox WaitingGif
    {
        get => _WaitingGif;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _WaitingGif = value;
    }
}
