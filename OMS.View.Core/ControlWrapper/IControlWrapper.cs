namespace OMS.View.Core.ControlWrapper
{
    /// <summary>Holds one attached element; AddSource/RemoveSource take it as object.</summary>
    public interface IControlWrapper
    {
        bool HasElement();

        void AddSource(object d);

        void RemoveSource(object d);
    }
}
