/*
 * Gives each derived type T one lazily created shared instance and a disposal pattern with a
 * Disposed event. Instance creates T through Activator.CreateInstance on first read, which needs a
 * public parameterless constructor. The static field exists once per closed generic type, so each
 * subclass keeps its own instance. Dispose does not clear the field, so Instance keeps returning
 * the same object afterward.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace SOLLAVO.Core.Security.BR.Custom
{
    public abstract class InstanceClass<T> : IDisposable where T : class
    {
        private static T _Instance;
        private bool m_IsDisposed;

        public static T Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = Activator.CreateInstance<T>();
                return _Instance;
            }
        }

        [Browsable(false)]
        public bool IsDisposed
        {
            get { return m_IsDisposed; }
        }

        public InstanceClass()
        {
        }

        ~InstanceClass()
        {
            Dispose(false);
        }

        private event EventHandler m_Disposed;

        public event EventHandler Disposed
        {
            add { m_Disposed += value; }
            remove { m_Disposed -= value; }
        }

        public void Dispose()
        {
            // After the first call m_IsDisposed is set, so repeated calls do nothing.
            if (!m_IsDisposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Disposed fires only for an explicit Dispose, not from the finalizer; m_IsDisposed is set
        /// in finally even when a handler throws.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    EventHandler handler = m_Disposed;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                        handler = null;
                    }
                }
            }
            finally
            {
                m_IsDisposed = true;
            }
        }

        /// <summary>
        /// Derived members can call this first so that they fail with ObjectDisposedException after
        /// disposal.
        /// </summary>
        protected void CheckDisposed()
        {
            if (m_IsDisposed)
            {
                String typeName = GetType().FullName;
                throw new ObjectDisposedException(typeName, String.Format(CultureInfo.InvariantCulture, "Cannot access a disposed {0}.", typeName));
            }
        }
    }
}
