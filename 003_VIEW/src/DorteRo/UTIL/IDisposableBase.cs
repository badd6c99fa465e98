/*
 * Implements the standard dispose pattern: Dispose() and the finalizer both route into the virtual
 * Dispose(bool), and Dispose() also suppresses finalization.
 */
using System;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Windows;
using System.Runtime.CompilerServices;

namespace DorteRo.UTIL
{
	/// <summary>
	/// IDisposable Pattern
	/// ref:https://msdn.microsoft.com/zh-tw/library/system.idisposable(v=vs.110).aspx
	/// </summary>
	public class IDisposableBase : IDisposable
	{
		private bool disposed = false;
		public IDisposableBase()
		{
		}
		~IDisposableBase()
		{
			Dispose(false);
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(Boolean disposing)
		{
			// Once the flag is set, repeated calls return here and do nothing.
			if (disposed)
				return;

			disposed = true;
		}
	}
}
