using System.Threading.Tasks;

namespace item.FenriVo.Wpf.ViewModels
{
    /// <summary>
    /// Questions the pages ask the user before a movement.
    /// </summary>
    public class MessageModel
    {
        /// <summary>
        /// Asks whether the travel range of the axis is clear; true when the user accepts.
        /// </summary>
        public Task<bool> ShowClearanceWarningMessage()
        {
            return Task.FromResult(Message.Show("Warning_Clearance", "Title_Warning", MessageButton.OKCancel) == MessageResult.Accept);
        }
    }
}
