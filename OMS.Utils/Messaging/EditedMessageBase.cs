namespace OMS.Utils;

/// <summary>
/// Message that an object of kind <typeparamref name="TModel"/> was edited; the edited object
/// travels as its target.
/// </summary>
public class EditedMessageBase<TModel>
{
    public EditedMessageBase(object target)
    {
        TargetObject = target;
    }

    public object TargetObject { get; }

    /// <summary>
    /// The edited object as <typeparamref name="TTarget"/>, or null when it is not one.
    /// </summary>
    public TTarget Target<TTarget>() where TTarget : class => TargetObject as TTarget;
}
