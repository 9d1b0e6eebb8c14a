namespace item.FenriVo.Wpf.Controls
{
    /// <summary>
    /// 选择初始化自动停靠边
    /// </summary>
    public enum DockingMode
    {
        /// <summary>
        /// Side used for the initial automatic docking.
        /// </summary>
        Left, Right
    }
}
