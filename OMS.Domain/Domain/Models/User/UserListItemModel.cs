/*
 * User row for selectable lists, showing name, email and warehouse; only the selection flag raises
 * change notifications, so bound views can react when a row is checked or unchecked.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System.ComponentModel;
using System.Runtime.CompilerServices;
namespace OMS.Domain.Models.User;

public class UserListItemModel : IdModel, INotifyPropertyChanged
{
    public string Name { get; set; }

    public string Email { get; set; }

    public string WarehouseName { get; set; }

    private bool _isSelected;
    public bool IsSelected
    {
        get => _isSelected;

        set
        {
            _isSelected = value;
            // Raises PropertyChanged on every set, even when the value is unchanged; changes to
            // Name, Email and WarehouseName raise no event.
            OnPropertyChanged("IsSelected");
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public override string ToString()
    {
        return Name;
    }
}
