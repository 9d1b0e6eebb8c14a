using System;
using System.Collections.Generic;

namespace LanriRen.AFW.Wpf.Internal
{
    /// <summary>
    /// Guards against re-entrance: while an action runs under a key, a nested call with an equal
    /// key is skipped. Keys are compared with Equals, so boxed numbers of equal value match.
    /// </summary>
    public static class ExclusiveRefreshLock
    {
        private static readonly List<object> _lockedKeys = new List<object>();

        public static void LockExecute(object key, Action action)
        {
            lock (_lockedKeys)
            {
                if (_lockedKeys.Contains(key))
                    return;
                _lockedKeys.Add(key);
            }

            try
            {
                action();
            }
            finally
            {
                lock (_lockedKeys)
                {
                    _lockedKeys.Remove(key);
                }
            }
        }
    }
}
