/*
 * Holds a colour as a "#RRGGBB"-style string and lets the user change it through a colour dialog.
 * OpenDialog passes the current value to the dialog through the shared ViewParams, takes back a
 * string result, stores it in Color and raises ColorChanged so owners can react.
 */
using System.Drawing;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Navigation;

namespace OMS.ViewModels;

public class ColorViewModel : NotificationObject
{
    #region Constructors

    public ColorViewModel(NavigationExplorer navigationExplorer, ViewParams viewParams)
    {
        _navigationExplorer = navigationExplorer;
        _viewParams = viewParams;
        _default = ToHex(System.Drawing.Color.Transparent);
    }

    #endregion

    #region Events

    public event EventHandler ColorChanged;

    #endregion

    #region Commands

    public DelegateCommand OpenDialogCommand => GetCommand(() => OpenDialogCommand, OpenDialog);

    #endregion

    #region Public Properties

    public string Color
    {
        get
        {
            return _color;
        }

        set
        {
            _color = value;
            RaisePropertyChanged(() => Color);
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// The dialog reads its starting colour from ViewParams["InputParameter"], so that entry must
    /// be set before ShowColorDialog. Without a string result, Color stays as it was and no event
    /// fires.
    /// </summary>
    private void OpenDialog()
    {
        _viewParams["InputParameter"] = Color;
        var result = _navigationExplorer.ShowColorDialog();
        if (result.HasOutputResult<string>())
        {
            Color = result.GetOutputResult<string>();
            ColorChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Formats only red, green and blue as two uppercase hex digits each and drops alpha, so R=255,
    /// G=0, B=16 gives "#FF0010".
    /// </summary>
    private string ToHex(Color c) => $"#{c.R:X2}{c.G:X2}{c.B:X2}";

    #endregion

    #region Fields

    private readonly NavigationExplorer _navigationExplorer;
    private readonly ViewParams _viewParams;
    private readonly string _default;
    private string _color;

    #endregion
}
