using Item.Ralvitia.ObjectService;

namespace item.FenriVo.Interop.DataWrapper
{
    /// <summary>
    /// Provides a common interface to individual data wrappers and access point of ServiceInterface to perform the 
    /// write operation on the original object service value
    /// </summary>
    internal interface IDataWrapper
    {
        /// <summary>
        /// Gets the identifier of the wrapped object
        /// </summary>
        ComObjectType ObjectId { get; }

        /// <summary>
        /// Writes changes of this instance to the object service
        /// </summary>
        void WriteChanges(IObjectService objectService);

        /// <summary>
        /// Reads values from the object source
        /// </summary>
        void ReadValues(ComObject source);
    }

    /// <summary>
    /// Provides a common interface to array data wrappers
    /// </summary>
    internal interface IArrayWrapper : IDataWrapper
    {
        /// <summary>
        /// Writes value to the wrapped value at the given index
        /// </summary>
        void SetValue(int index, object value);

        /// <summary>
        /// Reads all internal values from the object service
        /// </summary>
        void RefreshAllValues(IObjectService objectService);
    }
}
