// Stand-in for Media.Plugin.Abstractions.MediaFile (Media plugin): a picked or taken file, its path and a stream getter.
using System;
using System.IO;

namespace Media.Plugin.Abstractions
{
	public sealed class MediaFile : IDisposable
	{
		readonly Func<Stream> _StreamGetter;
		readonly bool _DeletePathOnDispose;
		readonly IDisposable _Dispose;

		public MediaFile(string path, Func<Stream> streamGetter, bool deletePathOnDispose = false, IDisposable dispose = null)
		{
			Path = path;
			_StreamGetter = streamGetter;
			_DeletePathOnDispose = deletePathOnDispose;
			_Dispose = dispose;
		}

		public string Path { get; private set; }

		/// <summary>A new stream over the file on each call.</summary>
		public Stream GetStream()
		{
			return _StreamGetter();
		}

		public void Dispose()
		{
			_Dispose?.Dispose();
			if (_DeletePathOnDispose && File.Exists(Path))
				File.Delete(Path);
		}
	}
}
