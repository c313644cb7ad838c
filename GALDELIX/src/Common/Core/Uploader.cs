/*
 * Uploads a single file or content part, or a batch of files, through a BackgroundUploader and
 * returns the server's reply as text. Run hands any collection of StorageFile to RunBatch.
 * Otherwise it reads the data into a buffer, applies the size limit and sends it as a one-part
 * multipart request, using the SetData and CreateUpload extensions. Both paths forward progress to
 * the callback, stop on the token of cts and replace a reply that starts with "{" by the message
 * ServiceError.Parse gives. Error shows a message on the main view's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GALDELIX.Common.Core.Serializators;
using Windows.ApplicationModel.Core;
using Windows.Networking.BackgroundTransfer;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.System;
using Windows.UI.Core;

namespace GALDELIX.Common.Core {
  public static class Uploader {
    public enum SizeLimits {
      mb200, gb2, none
    };

    public static async Task<string> Run( object file, Action<BackgroundUploadProgress> progress_changed, SizeLimits limit, string upload_url, string file_name, CancellationTokenSource cts, bool one ) {
      string res = null;

      // Any exception here is swallowed and Run returns null, including one thrown by RunBatch,
      // since its result is awaited inside this try.
      try {
        IBuffer buffer = null;
        var from_file = false;

        if ( file is IEnumerable<StorageFile> ) {
          return await RunBatch( ( IEnumerable<StorageFile> ) file, progress_changed, upload_url, file_name, cts, one );
        }

        if ( file is StorageFile ) {
          var file2 = ( StorageFile ) file;
          var prop = await file2.GetBasicPropertiesAsync();

          switch ( limit ) {
            case SizeLimits.gb2:
              // Under gb2 only a ProxiedFile is checked, against 1024 * 1024 * 50 = 52,428,800
              // bytes; other files, and the none limit, pass unchecked.
              if ( file is MtStorage.ProxiedFile ) {
                var f = ( MtStorage.ProxiedFile ) file;
                var size = ( long ) f.Size;

                var wig = 1024 * 1024 * 50;

                if ( size > wig ) {
                  // Error runs without being awaited, so the null comes back before the message
                  // shows.
                  Error( f.File.Path );
                  return null;
                }
              }
              break;

            case SizeLimits.mb200:
              // 1024 * 1024 * 200 = 209,715,200 bytes; a larger file returns null with no message.
              if ( prop.Size > 1024 * 1024 * 200 ) {
                return null;
              }

              break;
          }

          var stream = await file2.OpenReadAsync();
          // The whole file is read into one buffer sized by its reported length.
          buffer = await stream.ReadAsync( new Windows.Storage.Streams.Buffer( ( uint ) prop.Size ), ( uint ) prop.Size, InputStreamOptions.None );

          from_file = true;
        }
        else {
          // Anything that is not a StorageFile must be a content part; any other object fails the
          // cast, and the outer catch turns that into null.
          buffer = await ( ( IBackgroundTransferContentPart ) file ).GetContentAsync().
            AsTask( cts.Token );
        }

        var upload = new BackgroundUploader();
        // The part's name is fixed and ".jpg" is appended to the file name whatever the content.
        var part = new BackgroundTransferContentPart( "test", file_name + ".jpg" );
        part.SetData( buffer );
        upload.SetRequestHeader( "Connection", "Keep-Alive" );
        // The one flag selects both the transfer group and the POST method.
        upload.Group = one ? "GALDELIX" : "mt";

        if ( one ) {
          upload.
            Method = "POST";
        }

        var req = upload.CreateUpload( new Uri( upload_url ), part );

        var progress = req.StartAsync();

        // The callback is raised for each progress report, so it must not be null.
        progress.Progress += ( _, e ) => {
          progress_changed( e.Progress );
        };

        if ( from_file ) {
          file = null;
          buffer = null;
        }

        // A failed or cancelled transfer leaves res null and is not rethrown.
        try {
          var upload2 = ( await progress.AsTask( cts.Token ) );

          using ( var s = new StreamReader( upload2.GetResultStreamAt( 0 ).AsStreamForRead() ) ) {
            res = await s.ReadToEndAsync();

            // A reply starting with "{" is taken as a service error, and only its message is
            // returned.
            if ( res.StartsWith( "{" ) ) {
              res = ServiceError.Parse( res ).Message;
            }
          }
        }
        catch {
        }

        buffer = null;
      }
      catch {
      }

      return res;
    }

    /// <summary>
    /// An album batch: the files go as one request, each a part named file1, file2 and so on,
    /// and the reply is read as Run reads it.
    /// </summary>
    static async Task<string> RunBatch( IEnumerable<StorageFile> files, Action<BackgroundUploadProgress> progress_changed, string upload_url, string file_name, CancellationTokenSource cts, bool one ) {
      var parts = files.Select( ( f, i ) => {
        var part = new BackgroundTransferContentPart( file_name + ( i + 1 ), f.Name );
        part.SetFile( f );
        return part;
      } ).ToList();
      var upload = new BackgroundUploader();
      upload.SetRequestHeader( "Connection", "Keep-Alive" );
      upload.Group = one ? "GALDELIX" : "mt";

      if ( one ) {
        upload.Method = "POST";
      }

      var req = await upload.CreateUploadAsync( new Uri( upload_url ), parts ).AsTask( cts.Token );
      var progress = req.StartAsync();
      progress.Progress += ( _, e ) => {
        progress_changed( e.Progress );
      };

      // Unlike Run, RunBatch has no catch of its own; a failure or cancellation surfaces as an
      // exception to its caller.
      var result = await progress.AsTask( cts.Token );

      using ( var s = new StreamReader( result.GetResultStreamAt( 0 ).AsStreamForRead() ) ) {
        var res = await s.ReadToEndAsync();
        return res.StartsWith( "{" ) ? ServiceError.Parse( res ).Message : res;
      }
    }

    /// <summary>
    /// Gives the part the bytes of a buffer: the part takes its content from a file, so the
    /// bytes are written to a temporary file first.
    /// </summary>
    public static void SetData( this BackgroundTransferContentPart part, IBuffer buffer ) {
      // The call blocks on the asynchronous file calls until the temporary file exists and is
      // written; GenerateUniqueName keeps each upload's file separate.
      var temp = ApplicationData.Current.TemporaryFolder.CreateFileAsync( "upload", CreationCollisionOption.GenerateUniqueName ).AsTask().GetAwaiter().GetResult();
      FileIO.WriteBufferAsync( temp, buffer ).AsTask().GetAwaiter().GetResult();
      part.SetFile( temp );
    }

    /// <summary>
    /// An upload of one part, sent as a multipart request.
    /// </summary>
    public static UploadOperation CreateUpload( this BackgroundUploader upload, Uri uri, BackgroundTransferContentPart part ) {
      return upload.CreateUploadAsync( uri, new List<BackgroundTransferContentPart> { part } ).AsTask().GetAwaiter().GetResult();
    }

    /// <summary>
    /// Being async void, Error returns at once; a failure while showing the message is swallowed.
    /// </summary>
    public static async void Error( string e ) {
      await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync( CoreDispatcherPriority.Normal, async () => {
        try {
          await Core.Functions.GetSimpleMessage( e ).ShowAsync();
        }
        catch {
        }
      } );
    }
  }
}
