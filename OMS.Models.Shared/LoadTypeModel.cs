/*
 * Wraps a model together with how fully to load it.
 */
using OMS.Models.Shared.Enums;

namespace OMS.Models.Shared
{
    public class LoadTypeModel<T>
    {
        public T Model { get; set; }
        public OrderLoadType LoadType { get; set; }

        /// <summary>
        /// With no load type given, this defaults to Full.
        /// </summary>
        public LoadTypeModel(T model)
        {
            Model = model;
            LoadType = OrderLoadType.Full;
        }

        public LoadTypeModel(T model, OrderLoadType loadType)
        {
            Model = model;
            LoadType = loadType;
        }
    }
}
