// Stand-in for DevExpress WPF end-user report designer (DevExpress.Xpf.Reports.UserDesigner, not served by any
// registry), written from its caller (OMS report builder view). The control draws nothing: it holds the active
// document (a report and whether it has unsaved changes) and declares the events raised when a document is opened
// or is about to close.
using System;
using System.Windows.Controls;
using DevExpress.XtraReports.UI;

namespace DevExpress.Xpf.Reports.UserDesigner
{
    /// <summary>A report opened in the designer.</summary>
    public class ReportDesignerDocument
    {
        public ReportDesignerDocument(XtraReport report)
        {
            Report = report;
        }

        public XtraReport Report { get; }

        public bool HasChanges { get; set; }
    }

    /// <summary>Arguments of a designer event about one document.</summary>
    public class ReportDesignerDocumentEventArgs : EventArgs
    {
        public ReportDesignerDocumentEventArgs(ReportDesignerDocument document)
        {
            Document = document;
        }

        public ReportDesignerDocument Document { get; }
    }

    /// <summary>Arguments of the event raised before a document closes; the designer asks about unsaved changes unless told not to.</summary>
    public class ReportDesignerDocumentClosingEventArgs : ReportDesignerDocumentEventArgs
    {
        public ReportDesignerDocumentClosingEventArgs(ReportDesignerDocument document) : base(document)
        {
        }

        public bool ShowConfirmationMessageIfDocumentContainsUnsavedChanges { get; set; } = true;
    }

    /// <summary>The report designer control.</summary>
    public class ReportDesigner : Control
    {
        public ReportDesignerDocument ActiveDocument { get; protected set; }

        public event EventHandler<ReportDesignerDocumentEventArgs> DocumentOpened;

        public event EventHandler<ReportDesignerDocumentClosingEventArgs> DocumentClosing;
    }
}
