/*
 * Declares two ways to hand an Action to a GUI dispatcher.
 */
using System;

namespace item.FenriVo.Services
{
    public interface IGuiDispatcher
    {
        void BeginInvoke(System.Action action);
        void Invoke(System.Action action);
    }
}
