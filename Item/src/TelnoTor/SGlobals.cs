namespace TelnoTor
{
    /// <summary>
    /// This class represents global values across all services
    /// </summary>
    public static class SGlobals
    {
        /// <summary>
        /// Shared static state that every service sees; it is unset until it is assigned.
        /// </summary>
        public static ObjectService App;
        /// <summary>
        /// Holds register objects, expected to be indexed by register number.
        /// </summary>
        public static SObject[] KOList;
        public static double FeedConstant;
    }
}
