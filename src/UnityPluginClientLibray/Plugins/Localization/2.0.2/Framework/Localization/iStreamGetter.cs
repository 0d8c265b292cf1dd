using System.IO;

// ReSharper disable once CheckNamespace
namespace Zenmetor.Localization
{
	public interface IStreamGetter
	{
		/// <summary>
		/// Lookup is by name only, and the implementation decides what backs the stream.
		/// </summary>
		Stream GetStream (string name);
	}
}
