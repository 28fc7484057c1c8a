using System;

using EFaturaContracts.Native;

namespace EFaturaContracts.Pkcs
{
    /// <summary>
    /// Provides a mechanism used for key generation, signing, encryption, decryption, and key wrapping.
    /// </summary>
    /// <remarks>
    /// The initialization of instances of this class may be required before the use of this mechanism in some operation. 
    /// Please see the PKCS#11 specification for further details on the use of the <see cref="Mechanism"/> class.
    /// </remarks>
	public class Mechanism : IDisposable
	{
        private CK_MECHANISM _ckMechanism;
        /// <summary>
        /// Throws once disposed, because Dispose has already released the mechanism parameter.
        /// </summary>
        internal CK_MECHANISM CkMechanism
        {
            get
            {
                // Both getters guard this way, so nothing reads the mechanism after its parameter
                // has been freed.
                if (_disposed)
                    ThowOnDisposed();

                return _ckMechanism;
            }
        }

        /// <summary>
        /// Gets the type of mechanism.
        /// </summary>
        /// <value>
        /// If the object is already disposed then accessing the <see cref="Type"/> property
        /// throws <see cref="ObjectDisposedException"/>
        /// </value>
        /// <remarks>
        /// The <see cref="Type"/> property identifies the mechanism type defined by PKCS#11 Base Specification.
        /// </remarks>
        public uint Type
        {
            get
            {
                if (_disposed)
                    ThowOnDisposed();

                return _ckMechanism.Mechanism;
            }
        }

        private bool _disposed = false;	
       
        /// <summary>
        /// Creates a new instance of <see cref="Mechanism"/> class.
        /// </summary>
        /// <param name="type"><see cref="CKM"/> mechanism type.</param>
		public Mechanism(CKM type)
		{			
			// Dispose releases the parameter that is set up here.
			_ckMechanism = CkmUtils.CreateMechanism(type);
		}

        /// <summary>
        /// Reports the runtime type name, so a subclass appears under its own name.
        /// </summary>
        private void ThowOnDisposed()
        {
            throw new ObjectDisposedException(GetType().FullName);
        }

        #region IDisposable

        /// <summary>
        /// Releases the resources held by this instance.
        /// </summary>
        /// <remarks>
        /// Dispose() method could be called multiple times but the underlying ressources
        /// are released only once.
        /// </remarks>        
        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue 
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose pattern implementation.
        /// </summary>
        /// <param name="disposing">
        /// If disposing equals true, the method has been called directly or indirectly by a user's code. 
        /// Managed and unmanaged resources can be disposed.
        /// If disposing equals false, the method has been called by the runtime from inside the finalizer 
        /// and you should not reference other objects. Only unmanaged resources can be disposed.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag turns a second Dispose into a no-op, so the parameter is never freed twice.
            if (!_disposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if (disposing)
                {                    
                    // Dispose managed resources.
                }

                // Call the appropriate methods to clean up 
                // unmanaged resources here.
                // If disposing is false, 
                // only the following code is executed.

                Memory.Free(ref _ckMechanism.Parameter);
                // The length is set to zero to match the parameter just freed.
                _ckMechanism.ParameterLen = 0;
                
                // Note disposing has been done.
                _disposed = true;
            }
        }

        // Use C# destructor (er, finalizer) syntax for the finalization code.
        ~Mechanism()
        {
            // Finalizer path: disposing is false, so only the native parameter is released.
            Dispose(false);
        }

        #endregion
    }
}
