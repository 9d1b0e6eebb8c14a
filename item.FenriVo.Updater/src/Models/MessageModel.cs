namespace item.FenriVo.Updater.Models
{
    /// <summary>
    /// Texts of a MessageWindow; without CancelText the window shows only the confirm button.
    /// </summary>
    public class MessageModel
    {
        public string Message { get; set; }
        public string ConfirmText { get; set; }
        public string CancelText { get; set; }
    }
}
