/*
 * Holds a display text and its target URI as plain strings.
 */
using System;

namespace item.FenriVo.Wpf.ViewModels.DialogModels
{
    public class SystemReportLink
    {
        public string Text { get; set; }
        public string Uri { get; set; }
    }
}
