// Stand-in for DevExpress WPF end-user report designer (DevExpress.Xpf.Reports.UserDesigner, not served by any
// registry), written from its caller (OMS report builder view). The control draws nothing: it holds the active
// document (a report and whether it has unsaved changes), opens the report bound to DocumentSource, and declares
// the events raised when a document is opened or is about to close.
using System;
using System.Windows;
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
        public static readonly DependencyProperty DocumentSourceProperty = DependencyProperty.Register(
            nameof(DocumentSource), typeof(XtraReport), typeof(ReportDesigner), new PropertyMetadata(null, OnDocumentSourceChanged));

        public ReportDesignerDocument ActiveDocument { get; protected set; }

        /// <summary>The report the designer opens; setting it opens it as the active document.</summary>
        public XtraReport DocumentSource
        {
            get => (XtraReport)GetValue(DocumentSourceProperty);
            set => SetValue(DocumentSourceProperty, value);
        }

        public event EventHandler<ReportDesignerDocumentEventArgs> DocumentOpened;

        public event EventHandler<ReportDesignerDocumentClosingEventArgs> DocumentClosing;

        private static void OnDocumentSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var designer = (ReportDesigner)d;
            if (designer.ActiveDocument != null)
            {
                designer.DocumentClosing?.Invoke(designer, new ReportDesignerDocumentClosingEventArgs(designer.ActiveDocument));
            }

            designer.ActiveDocument = e.NewValue is XtraReport report ? new ReportDesignerDocument(report) : null;
            if (designer.ActiveDocument != null)
            {
                designer.DocumentOpened?.Invoke(designer, new ReportDesignerDocumentEventArgs(designer.ActiveDocument));
            }
        }
    }
}
