using LanriRen.AFW.Shared;

namespace item.FenriVo.Models.DataObjects
{
    /// <summary>
    /// Base of every controller value shown in the pages. A change made by the user marks the
    /// object as changed, so the service writes it to the controller; a change made while the
    /// service refreshes the object from the controller does not.
    /// </summary>
    public abstract class DataObject : WpfModel
    {
        /// <summary>
        /// While set, no change marks any data object as changed.
        /// </summary>
        public static bool SuppressWriteBack { get; set; }

        /// <summary>
        /// Gets whether the value was changed since it was last read from or written to the controller.
        /// </summary>
        public bool HasChanged { get; protected internal set; }

        /// <summary>
        /// Gets whether the value is being refreshed from the controller.
        /// </summary>
        public bool IsRefreshing { get; protected set; }

        protected DataObject()
        {
        }

        /// <summary>
        /// Marks the object as changed unless it is refreshing or write-back is suppressed.
        /// </summary>
        protected void MarkChanged()
        {
            if (!IsRefreshing && !SuppressWriteBack)
            {
                HasChanged = true;
            }
        }
    }
}
