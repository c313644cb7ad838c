using Windows.Foundation;
using Windows.Storage.Streams;

namespace GALDELIX.Common.Core
{
    /// <summary>
    /// A part of an upload that is not a file: the uploader asks it for its bytes.
    /// </summary>
    public interface IBackgroundTransferContentPart
    {
        IAsyncOperation<IBuffer> GetContentAsync();
    }
}
